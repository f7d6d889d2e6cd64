/*
 * Turns the text of a reference or array literal into either a list of literal values or an
 * encoded token buffer, and reads the referenced cells back as CellValue2 lists. The token buffer
 * keeps a 4-byte length header, its tokens from offset 4 on, and 4 trailing bytes that are never
 * scanned. Every scanner walks from offset 4 to Length-4 and skips each token by a fixed size that
 * depends on its code. The kind field is set while parsing and decides how text, counts and
 * positions are read from the buffer. CopyTokensFrom remaps indices for copies, and
 * ResolveOperands can replace the buffer with literal values.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

internal partial class FormulaBuilder : FormulaBase
{
    /// <summary>
    /// Workbook that resolves every index stored in the tokens, through rgr() for references, rft()
    /// for names and rgm(i) for sheets. CopyTokensFrom compares it by reference with the source's
    /// workbook to tell a same-book copy from a cross-book one.
    /// </summary>
    private WorkbookContext workbook;

    /// <summary>
    /// Owning sheet. Its Count() supplies CurrentSheetIndex, and its RowCount() is the scope used
    /// when a name is given without a sheet prefix.
    /// </summary>
    private Worksheet2 sheet;

    /// <summary>
    /// Encoded reference. Bytes 0-3 hold the token-stream length, which is the total minus 8 (15
    /// for the 23-byte area buffer). Tokens start at offset 4 and the last 4 bytes are never
    /// scanned. Null means only literal values are held.
    /// </summary>
    private byte[] tokens;

    /// <summary>
    /// Literal operands parsed from an array text or set through WriteArguments. ReadValues,
    /// CountValues and ExpandArrayValues fall back to them when references cannot be read.
    /// </summary>
    private ArrayList values;

    /// <summary>
    /// Operand kind chosen while parsing. It selects the branch in GetFormulaText and CountValues
    /// and the byte offsets used by ReadFirstColumn, ReadFirstRow and ReadLastColumn.
    /// </summary>
    private ValueKind4 kind;

    private int CurrentSheetIndex
    {
        get
        {
            // Used as the sheet position when a reference text names no sheet, and by GetBounds
            // and GetSheetIndex when there are no tokens.
            return this.sheet.Count();
        }
    }

    internal Worksheet2 ReadSheet()
    {
        return this.sheet;
    }

    internal void WriteSheet(Worksheet2 value)
    {
        this.sheet = value;
    }

    /// <summary>
    /// Builds the operand from text at once. The text must not start with characters that ParseText
    /// rejects, or a CriteriaException is thrown.
    /// </summary>
    internal FormulaBuilder(WorkbookContext book, Worksheet2 item, string str)
    {
        this.workbook = book;
        this.sheet = item;
        // ParseFormula stores its result in values itself and may also fill tokens and kind. For a
        // reference text it returns null, so values stays null and only tokens carries the
        // reference.
        this.values = this.ParseFormula(str);
    }

    /// <summary>
    /// Leaves tokens and values null and kind at its default. Callers fill them through
    /// WriteTokens, WriteArguments and SetOperandKind, or through CopyTokensFrom.
    /// </summary>
    internal FormulaBuilder(WorkbookContext book, Worksheet2 item)
    {
        this.workbook = book;
        this.sheet = item;
    }

    private bool IsMultiArea
    {
        get
        {
            // BuildUnion always writes code 41 as the first token, so this is true for buffers
            // built from a comma-separated list.
            return this.tokens != null && this.tokens[4] == 41;
        }
    }

    /// <summary>
    /// True only when every name, cell and area token points into the current book at a usable
    /// place. Null tokens, a token with one of the positionless codes, a name without a range, or
    /// an out-of-range index make it false.
    /// </summary>
    public bool HasValidReferences
    {
        get
        {
            if (this.tokens == null)
            {
                return false;
            }
            int pos = 4;
            // Stops 4 bytes before the end so the trailing bytes are never read as tokens.
            while (pos < this.tokens.Length - 4)
            {
                byte token = this.tokens[pos];
                switch (token)
                {
                    // Code 21 is a one-byte token; BuildUnion writes it after the last operand.
                    case 21:
                        pos++;
                        break;
                    // Three-byte tokens: a code plus a 2-byte value. For 41 that value is the byte
                    // length of the union's operands, which is skipped over rather than used.
                    case 41:
                    case 73:
                    case 105:
                        pos += 3;
                        break;
                    case 57:
                    case 89:
                    case 121:
                    {
                        // Name token layout: a 2-byte reference index at +1 and a 1-based name
                        // index at +3, hence the -1 below; the token takes 7 bytes.
                        int refIndex = BitConverter.ToInt16(this.tokens, pos + 1);
                        CellAddress address = this.workbook.rgr().klz(refIndex);
                        // The resolved address's ColumnIndex is compared with the workbook's
                        // rgu(). Any other value makes the whole formula invalid.
                        if (address.ColumnIndex != this.workbook.rgu())
                        {
                            return false;
                        }
                        CellRecord record = this.workbook.rft().ouq(BitConverter.ToInt16(this.tokens, pos + 3) - 1);
                        // A name record that exists but has no range cannot be read as cells, so
                        // it fails. A missing record (null) is let through.
                        if (record != null && record.GetRange() == null)
                        {
                            return false;
                        }
                        pos += 7;
                        break;
                    }
                    case 58:
                    case 90:
                    case 122:
                    {
                        // Cell token layout: a reference index at +1, a 4-byte row at +3 and the
                        // column at +7, 9 bytes in all.
                        int refIndex = BitConverter.ToUInt16(this.tokens, pos + 1);
                        CellAddress address = this.workbook.rgr().klz(refIndex);
                        // Besides belonging to the current book, the address's RowIndex and
                        // SheetIndex must both lie in 0..workbook.Count-1.
                        if (address.ColumnIndex != this.workbook.rgu()
                            || address.RowIndex < 0 || address.RowIndex >= this.workbook.Count
                            || address.SheetIndex < 0 || address.SheetIndex >= this.workbook.Count)
                        {
                            return false;
                        }
                        pos += 9;
                        break;
                    }
                    case 59:
                    case 91:
                    case 123:
                    {
                        // Area token layout: a reference index at +1, the rows at +3 and +7, the
                        // columns at +11 and +13, 15 bytes in all.
                        int refIndex = BitConverter.ToUInt16(this.tokens, pos + 1);
                        CellAddress address = this.workbook.rgr().klz(refIndex);
                        if (address.ColumnIndex != this.workbook.rgu()
                            || address.RowIndex < 0 || address.RowIndex >= this.workbook.Count
                            || address.SheetIndex < 0 || address.SheetIndex >= this.workbook.Count)
                        {
                            return false;
                        }
                        pos += 15;
                        break;
                    }
                    // These codes carry no position (EncodeReference writes code 60 with no
                    // coordinates) and make the result false at once. IsErrorReference lists the
                    // same codes.
                    case 60:
                    case 61:
                    case 92:
                    case 93:
                    case 124:
                    case 125:
                        return false;
                    default:
                        pos++;
                        break;
                }
            }
            // Reached only when every token passed its checks. An empty stream (an 8-byte buffer)
            // also gives true.
            return true;
        }
    }

    /// <summary>
    /// Answers whether any referenced cell could be visible. It returns true at the first
    /// referenced cell with a non-zero row height and a non-zero column width. It also returns true
    /// when a reference cannot be judged: null tokens, another book, or a name without a range. It
    /// returns false only when every scanned reference is hidden or lies on a sheet outside the
    /// workbook.
    /// </summary>
    public bool TryReadRangeTokens()
    {
        if (this.tokens == null)
        {
            return true;
        }
        int pos = 4;
        // Book index of the last cell or area token seen. Because it starts at -1, a name token
        // met before any cell or area token returns true at once, unless rgu() is also -1.
        int ownerIndex = -1;
        while (pos < this.tokens.Length - 4)
        {
            byte token = this.tokens[pos];
            switch (token)
            {
                case 41:
                case 73:
                case 105:
                    pos += 3;
                    break;
                case 57:
                case 89:
                case 121:
                {
                    // Name tokens carry no book index of their own, so the owner of the preceding
                    // cell or area token decides.
                    if (ownerIndex != this.workbook.rgu())
                    {
                        return true;
                    }
                    CellRecord record = this.workbook.rft().ouq(BitConverter.ToInt16(this.tokens, pos + 3) - 1);
                    if (record != null)
                    {
                        CellRange6 range = record.GetRange();
                        if (range == null)
                        {
                            return true;
                        }
                        // Rows and columns are put in ascending order before scanning, so a range
                        // stored bottom-to-top is treated the same way.
                        Allocator cells = range.SheetData().Context();
                        RangeBounds bounds = range.Bounds;
                        int firstRow = bounds.FirstX;
                        int firstColumn = bounds.FirstY;
                        int lastRow = bounds.LastX;
                        int lastColumn = bounds.LastY;
                        if (firstRow > lastRow)
                        {
                            int swap = firstRow;
                            firstRow = lastRow;
                            lastRow = swap;
                        }
                        if (firstColumn > lastColumn)
                        {
                            int swap = firstColumn;
                            firstColumn = lastColumn;
                            lastColumn = swap;
                        }
                        // A multi-row range is judged by its first column only: if that column has
                        // width, any row with height makes it visible. A single-row range checks
                        // its row height first, then each column. For example, row 3 with columns
                        // 2..5 returns true at the first of those columns with width.
                        if (firstRow != lastRow)
                        {
                            if (cells.GetColumnWidthChars(firstColumn) != 0.0)
                            {
                                for (int row = firstRow; row <= lastRow; row++)
                                {
                                    if (cells.GetRowHeight(row) != 0.0)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                        else if (cells.GetRowHeight(firstRow) != 0.0)
                        {
                            for (int column = firstColumn; column <= lastColumn; column++)
                            {
                                if (cells.GetColumnWidthChars(column) != 0.0)
                                {
                                    return true;
                                }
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
                    int refIndex = BitConverter.ToUInt16(this.tokens, pos + 1);
                    // rgr().kmb gives the book that owns the reference index; anything outside the
                    // current book counts as possibly visible.
                    ownerIndex = this.workbook.rgr().kmb(refIndex);
                    if (ownerIndex != this.workbook.rgu())
                    {
                        return true;
                    }
                    int targetSheet = this.workbook.rgr().kma(refIndex);
                    // A sheet outside 0..Count-1 is skipped rather than failing, so the scan moves
                    // on to the next token.
                    if (targetSheet >= 0 && targetSheet < this.workbook.Count)
                    {
                        int row = BitConverter.ToInt32(this.tokens, pos + 3);
                        // The column is read with ReferenceCodec.ReadUInt14 at +7, after the
                        // 4-byte row.
                        int column = ReferenceCodec.ReadUInt14(this.tokens, pos + 7);
                        Allocator cells = this.workbook.rgm(targetSheet).Context();
                        if (cells.GetRowHeight(row) != 0.0 && cells.GetColumnWidthChars(column) != 0.0)
                        {
                            return true;
                        }
                    }
                    pos += 9;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    int refIndex = BitConverter.ToUInt16(this.tokens, pos + 1);
                    ownerIndex = this.workbook.rgr().kmb(refIndex);
                    if (ownerIndex != this.workbook.rgu())
                    {
                        return true;
                    }
                    int targetSheet = this.workbook.rgr().kma(refIndex);
                    if (targetSheet >= 0 && targetSheet < this.workbook.Count)
                    {
                        int firstRow = BitConverter.ToInt32(this.tokens, pos + 3);
                        int lastRow = BitConverter.ToInt32(this.tokens, pos + 7);
                        int firstColumn = ReferenceCodec.ReadUInt14(this.tokens, pos + 11);
                        int lastColumn = ReferenceCodec.ReadUInt14(this.tokens, pos + 13);
                        if (firstRow > lastRow)
                        {
                            int swap = firstRow;
                            firstRow = lastRow;
                            lastRow = swap;
                        }
                        if (firstColumn > lastColumn)
                        {
                            int swap = firstColumn;
                            firstColumn = lastColumn;
                            lastColumn = swap;
                        }
                        Allocator cells = this.workbook.rgm(targetSheet).Context();
                        // Same visibility rule as the name branch, with the single-row case tested
                        // first: a single row checks its height and then its columns, otherwise
                        // the first column's width and then the rows.
                        if (firstRow == lastRow)
                        {
                            if (cells.GetRowHeight(firstRow) != 0.0)
                            {
                                for (int column = firstColumn; column <= lastColumn; column++)
                                {
                                    if (cells.GetColumnWidthChars(column) != 0.0)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                        else if (cells.GetColumnWidthChars(firstColumn) != 0.0)
                        {
                            for (int row = firstRow; row <= lastRow; row++)
                            {
                                if (cells.GetRowHeight(row) != 0.0)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    pos += 15;
                    break;
                }
                default:
                    pos++;
                    break;
            }
        }
        // Every reference was hidden or skipped.
        return false;
    }

    public ArrayList ReadArguments()
    {
        return this.values;
    }

    public void WriteArguments(ArrayList value)
    {
        this.values = value;
    }

    public byte[] ReadTokens()
    {
        return this.tokens;
    }

    /// <summary>
    /// Replaces the buffer without touching kind. Keep the two consistent, because the position
    /// readers choose their offsets by kind.
    /// </summary>
    public void WriteTokens(byte[] value)
    {
        this.tokens = value;
    }

    /// <summary>
    /// Looks only at the first token, at offset 4. It is true for the listed codes, which include
    /// every code that HasValidReferences rejects outright.
    /// </summary>
    public bool IsErrorReference
    {
        get
        {
            if (this.tokens == null)
            {
                return false;
            }
            switch (this.tokens[4])
            {
                case 42:
                case 43:
                case 60:
                case 61:
                case 74:
                case 75:
                case 92:
                case 93:
                case 106:
                case 107:
                case 124:
                case 125:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Arrays are rendered from the literal values, and references from the token buffer through
    /// rfp().EncodeSegment. For Union the first character of the rendered text is dropped. Any
    /// other kind, None included, yields an empty string.
    /// </summary>
    public string GetFormulaText()
    {
        string result;
        switch (this.kind)
        {
            case ValueKind4.Array:
            case ValueKind4.TextArray:
                return FormulaHelpers2.JoinValues(this.values);
            case ValueKind4.Cell:
            case ValueKind4.Area:
            case ValueKind4.Name:
                return this.workbook.rfp().EncodeSegment(-1, -1, this.tokens, 0, 0, false);
            case ValueKind4.Union:
            {
                string text = this.workbook.rfp().EncodeSegment(-1, -1, this.tokens, 0, 0, false);
                result = text.Substring(1, text.Length - 1);
                break;
            }
            default:
                result = "";
                break;
        }
        return result;
    }

    /// <summary>
    /// Returns the largest row count, or column count when byColumns is true, among areas that span
    /// more than one row and more than one column. Other tokens leave the result at its floor of 1.
    /// Example: an area of rows 2..5 by columns 1..3 and one of rows 1..2 by columns 1..7 give 4 by
    /// rows and 7 by columns. Callers must ensure tokens is not null.
    /// </summary>
    private int GetMaxAreaExtent(bool byColumns)
    {
        int pos = 4;
        int result = 1;
        while (pos < this.tokens.Length - 4)
        {
            byte token = this.tokens[pos];
            switch (token)
            {
                case 41:
                case 73:
                case 105:
                    pos += 3;
                    break;
                case 57:
                case 89:
                case 121:
                    pos += 7;
                    break;
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    pos += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    pos += 15;
                    break;
                case 59:
                case 91:
                case 123:
                {
                    int firstRow = BitConverter.ToInt32(this.tokens, pos + 3);
                    int lastRow = BitConverter.ToInt32(this.tokens, pos + 7);
                    int firstColumn = ReferenceCodec.ReadUInt14(this.tokens, pos + 11);
                    int lastColumn = ReferenceCodec.ReadUInt14(this.tokens, pos + 13);
                    if (firstRow > lastRow)
                    {
                        int swap = firstRow;
                        firstRow = lastRow;
                        lastRow = swap;
                    }
                    if (firstColumn > lastColumn)
                    {
                        int swap = firstColumn;
                        firstColumn = lastColumn;
                        lastColumn = swap;
                    }
                    // Single-row and single-column areas are ignored, so only two-dimensional
                    // areas can raise the count above 1.
                    if (firstRow != lastRow && firstColumn != lastColumn)
                    {
                        int extent;
                        if (!byColumns)
                        {
                            extent = lastRow - firstRow + 1;
                        }
                        else
                        {
                            extent = lastColumn - firstColumn + 1;
                        }
                        if (extent > result)
                        {
                            result = extent;
                        }
                    }
                    pos += 15;
                    break;
                }
                default:
                    pos++;
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Splits the referenced cells into count parallel groups: one per row when byRows is false,
    /// one per column when it is true. count arrives as the largest extent from GetMaxAreaExtent.
    /// Groups that get no non-null cell are removed and count shrinks to match. A single surviving
    /// group, or none with values, is returned unwrapped with count 1. count must be at least 1,
    /// because groups[0] is returned when nothing is found.
    /// </summary>
    internal ArrayList ExpandArrayValues(bool byRows, ref int count)
    {
        ArrayList groups = new ArrayList();
        bool hasValues = false;
        // used[k] records whether group k received any non-null cell, so that empty groups can be
        // removed at the end.
        bool[] used = new bool[count];
        for (int i = 0; i < count; i++)
        {
            groups.Add(new ArrayList());
        }
        int pos = 4;
        while (pos < this.tokens.Length - 4)
        {
            byte token = this.tokens[pos];
            switch (token)
            {
                case 41:
                case 73:
                case 105:
                    pos += 3;
                    break;
                case 57:
                case 89:
                case 121:
                    pos += 7;
                    break;
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    pos += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    pos += 15;
                    break;
                case 59:
                case 91:
                case 123:
                {
                    int refIndex = BitConverter.ToUInt16(this.tokens, pos + 1);
                    int bookIndex = this.workbook.rgr().kmb(refIndex);
                    int sheetIndex = this.workbook.rgr().kma(refIndex);
                    int firstRow = BitConverter.ToInt32(this.tokens, pos + 3);
                    int lastRow = BitConverter.ToInt32(this.tokens, pos + 7);
                    int firstColumn = ReferenceCodec.ReadUInt14(this.tokens, pos + 11);
                    int lastColumn = ReferenceCodec.ReadUInt14(this.tokens, pos + 13);
                    if (firstRow > lastRow)
                    {
                        int swap = firstRow;
                        firstRow = lastRow;
                        lastRow = swap;
                    }
                    if (firstColumn > lastColumn)
                    {
                        int swap = firstColumn;
                        firstColumn = lastColumn;
                        lastColumn = swap;
                    }
                    // A reference into another book ends the scan with count 1. It returns the
                    // stored literal values as CellValue2 items, or, when there are none, the
                    // external cells read as text.
                    if (bookIndex != this.workbook.rgu())
                    {
                        count = 1;
                        if (this.values == null || this.values.Count == 0)
                        {
                            ArrayList external = new ArrayList();
                            this.ReadExternalValues(external, false, firstRow, firstColumn, lastRow, lastColumn, bookIndex, sheetIndex);
                            return external;
                        }
                        ArrayList copied = new ArrayList();
                        foreach (object value in this.values)
                        {
                            copied.Add(new CellValue2(value, 0, null));
                        }
                        return copied;
                    }
                    // A sheet outside the workbook also ends the scan with count 1. It returns the
                    // literal values, or null when there are none.
                    if (sheetIndex < 0 || sheetIndex >= this.workbook.Count)
                    {
                        count = 1;
                        if (this.values == null || this.values.Count == 0)
                        {
                            return null;
                        }
                        ArrayList copied = new ArrayList();
                        foreach (object value in this.values)
                        {
                            copied.Add(new CellValue2(value, 0, null));
                        }
                        return copied;
                    }
                    // Only two-dimensional areas fill groups; single-row or single-column areas
                    // add nothing.
                    if (firstColumn != lastColumn && firstRow != lastRow)
                    {
                        Allocator cells = this.workbook.rgm(sheetIndex).Context();
                        // Rows beyond the value returned by GetOffset(0) are not read, so lastRow
                        // is clipped to it.
                        int lastUsedRow = cells.GetOffset(0);
                        if (lastRow > lastUsedRow)
                        {
                            lastRow = lastUsedRow;
                        }
                        // With byRows false, group k collects row firstRow+k across every column.
                        // With byRows true, group k collects column firstColumn+k across every
                        // row. Only the first count rows or columns of each area are taken.
                        if (!byRows)
                        {
                            for (int column = firstColumn; column <= lastColumn; column++)
                            {
                                for (int k = 0; k < count; k++)
                                {
                                    CellValue2 cell = this.ReadCell((ArrayList)groups[k], cells, firstRow + k, column, false);
                                    if (!cell.IsNull)
                                    {
                                        used[k] = true;
                                        hasValues = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (int row = firstRow; row <= lastRow; row++)
                            {
                                for (int k = 0; k < count; k++)
                                {
                                    CellValue2 cell = this.ReadCell((ArrayList)groups[k], cells, row, firstColumn + k, false);
                                    if (!cell.IsNull)
                                    {
                                        used[k] = true;
                                        hasValues = true;
                                    }
                                }
                            }
                        }
                    }
                    pos += 15;
                    break;
                }
                default:
                    pos++;
                    break;
            }
        }
        // No area produced a non-null cell: the first group (possibly empty) is returned as a flat
        // list.
        if (!hasValues)
        {
            count = 1;
            return (ArrayList)groups[0];
        }
        // Compacts groups in place. index only advances past kept groups, so RemoveAt always hits
        // the right one. Example: count 3 with used {true, false, true} keeps groups 0 and 2 and
        // leaves count 2.
        int index = 0;
        for (int k = 0; k < used.Length; k++)
        {
            if (!used[k])
            {
                groups.RemoveAt(index);
                count--;
            }
            else
            {
                index++;
            }
        }
        if (groups.Count != 1)
        {
            return groups;
        }
        count = 1;
        return (ArrayList)groups[0];
    }

    /// <summary>
    /// Reads the operand as one or more series. With split true, the literal values are grouped by
    /// FormulaHelpers2.SplitIntoGroups. Otherwise, tokens containing a two-dimensional area are
    /// expanded into groups. Anything else becomes one flat list with count 1.
    /// </summary>
    public ArrayList CollectValues(bool byRows, bool split, ref int count)
    {
        if (split && this.values != null && this.values.Count > 0)
        {
            return FormulaHelpers2.SplitIntoGroups(this.values, byRows, split, ref count);
        }
        bool hasError = false;
        if (this.tokens != null)
        {
            // byRows is passed as byColumns, because grouping by rows yields one group per column,
            // so the column count sets the number of groups.
            count = this.GetMaxAreaExtent(byRows);
            if (count > 1)
            {
                return this.ExpandArrayValues(byRows, ref count);
            }
        }
        // No two-dimensional area was found. split goes in as useValues, but if split were true
        // with values present the first branch would already have returned, so it adds nothing
        // here.
        count = 1;
        return this.ReadValues(false, split, ref hasError);
    }

    /// <summary>
    /// Appends an external book's cells as CellValue2 items in row-major order. With numeric true,
    /// blanks and non-double values become 0.0. Otherwise blanks become null and other values their
    /// ToString text. An unusable sheet index adds one default value instead of the grid.
    /// </summary>
    private void ReadExternalValues(ArrayList target, bool numeric, int firstRow, int firstColumn, int lastRow, int lastColumn, int bookIndex, int sheetIndex)
    {
        Hyperlink3 link = this.workbook.rgg().ahio(bookIndex);
        // The sheet index is checked against the link's SubAddresses before GetDetail is used.
        if (sheetIndex < 0 || link.SubAddresses() == null || sheetIndex > link.SubAddresses().Length)
        {
            if (numeric)
            {
                target.Add(new CellValue2(0.0, 0, null));
            }
            else
            {
                target.Add(new CellValue2(null, 0, null));
            }
            return;
        }
        SortedRecordList2 records = link.GetDetail(sheetIndex);
        // BuildObjectGrid returns rows of cell objects for the bounds; null entries stand for
        // empty cells and get the default for the mode.
        object[][] grid = RangeEvaluator.BuildObjectGrid(records, firstRow, firstColumn, lastRow, lastColumn);
        for (int i = 0; i < grid.Length; i++)
        {
            for (int j = 0; j < grid[i].Length; j++)
            {
                object value = grid[i][j];
                if (value == null)
                {
                    if (numeric)
                    {
                        target.Add(new CellValue2(0.0, 0, null));
                    }
                    else
                    {
                        target.Add(new CellValue2(null, 0, null));
                    }
                }
                else if (!numeric)
                {
                    target.Add(new CellValue2(value.ToString(), 0, null));
                }
                else if (value is double)
                {
                    target.Add(new CellValue2(value, 0, null));
                }
                else
                {
                    target.Add(new CellValue2(0.0, 0, null));
                }
            }
        }
    }

    /// <summary>
    /// Text of the first value that ReadValues yields. An error, a null list or an empty list gives
    /// an empty string.
    /// </summary>
    public string ToDisplayString()
    {
        bool hasError = false;
        ArrayList list = this.ReadValues(false, false, ref hasError);
        if (hasError || list == null || list.Count == 0)
        {
            return "";
        }
        CellValue2 first = (CellValue2)list[0];
        return first.GetText();
    }

    /// <summary>
    /// Produces a flat list of CellValue2, one or more per token in buffer order. Literal values
    /// are used first when useValues is set, or when kind is an array kind. Null is returned only
    /// when neither applies and there are no tokens. hasError reports a reference to a sheet
    /// outside the workbook; in that case the list is rebuilt from the literal values.
    /// </summary>
    public ArrayList ReadValues(bool numeric, bool useValues, ref bool hasError)
    {
        hasError = false;
        ArrayList result = new ArrayList();
        // Literal values are preferred only when asked for and non-empty; otherwise the references
        // are read.
        if (useValues && this.values != null && this.values.Count != 0)
        {
            FormulaHelpers2.FillCellValues(this.values, result, numeric);
            return result;
        }
        if ((this.kind == ValueKind4.Array || this.kind == ValueKind4.TextArray) && this.values != null)
        {
            FormulaHelpers2.FillCellValues(this.values, result, numeric);
            return result;
        }
        if (this.tokens == null)
        {
            return null;
        }
        int pos = 4;
        while (pos < this.tokens.Length - 4)
        {
            byte token = this.tokens[pos];
            switch (token)
            {
                case 41:
                case 73:
                case 105:
                    pos += 3;
                    break;
                case 57:
                case 89:
                case 121:
                {
                    // For name tokens the sheet index comes from rgr().klz and may be replaced by
                    // the anchor's sheet. It only decides the error case when a name has neither a
                    // range nor literal values.
                    int sheetIndex = this.workbook.rgr().klz(this.workbook, BitConverter.ToInt16(this.tokens, pos + 1));
                    CellRecord record = this.workbook.rft().ouq(BitConverter.ToInt16(this.tokens, pos + 3) - 1);
                    if (record != null)
                    {
                        CellRange6 range = record.GetRange();
                        // A name without a range is read from storage instead. An array entry is
                        // flattened row by row, skipping null rows. A CellAnchor on an existing
                        // sheet becomes a range built from its first corner plus its height and
                        // width.
                        if (range == null)
                        {
                            StorageProxy2 storage = new StorageProxy2(this.workbook.rgl());
                            DocumentNode node = this.workbook.rhn().kkk(record, null);
                            object entry = storage.ReadEntry(node, null);
                            if (entry is Array)
                            {
                                Array rows = (Array)entry;
                                for (int i = 0; i < rows.Length; i++)
                                {
                                    Array row = (Array)rows.GetValue(i);
                                    if (row != null)
                                    {
                                        for (int j = 0; j < row.Length; j++)
                                        {
                                            result.Add(new CellValue2(row.GetValue(j), 0, null));
                                        }
                                    }
                                }
                                // The flattened array completes this token. This break leaves the
                                // switch before the shared pos += 7 below, so the skip is not
                                // applied twice.
                                pos += 7;
                                break;
                            }
                            if (entry is CellAnchor)
                            {
                                CellAnchor anchor = (CellAnchor)entry;
                                sheetIndex = anchor.SheetIndex;
                                if (sheetIndex >= 0 && sheetIndex < this.workbook.Count)
                                {
                                    // The range takes its first corner and its size. Example: an
                                    // anchor of rows 2..4 and column 1 gives CellRange6(2, 1, 3,
                                    // 1, ...).
                                    range = new CellRange6(anchor.Range.FirstX, anchor.Range.FirstY, anchor.Range.LastX - anchor.Range.FirstX + 1, anchor.Range.LastY - anchor.Range.FirstY + 1, this.workbook.rgm(anchor.SheetIndex).Context());
                                }
                            }
                        }
                        if (range != null)
                        {
                            Allocator cells = range.SheetData().Context();
                            RangeBounds bounds = range.Bounds;
                            int firstRow = bounds.FirstX;
                            int firstColumn = bounds.FirstY;
                            int lastRow = bounds.LastX;
                            int lastColumn = bounds.LastY;
                            if (firstRow > lastRow)
                            {
                                int swap = firstRow;
                                firstRow = lastRow;
                                lastRow = swap;
                            }
                            if (firstColumn > lastColumn)
                            {
                                int swap = firstColumn;
                                firstColumn = lastColumn;
                                lastColumn = swap;
                            }
                            // A multi-row range is read down its first column only; a single-row
                            // range is read across all of its columns.
                            if (firstRow != lastRow)
                            {
                                for (int row = firstRow; row <= lastRow; row++)
                                {
                                    this.ReadCell(result, cells, row, firstColumn, numeric);
                                }
                            }
                            else
                            {
                                for (int column = firstColumn; column <= lastColumn; column++)
                                {
                                    this.ReadCell(result, cells, firstRow, column, numeric);
                                }
                            }
                        }
                        else if (this.values != null)
                        {
                            foreach (object value in this.values)
                            {
                                result.Add(new CellValue2(value, 0, null));
                            }
                            return result;
                        }
                        else if (sheetIndex > this.workbook.Count)
                        {
                            hasError = true;
                            result.Add(new CellValue2(0.0, 0, null));
                        }
                    }
                    pos += 7;
                    break;
                }
                case 58:
                case 90:
                case 122:
                {
                    int refIndex = BitConverter.ToUInt16(this.tokens, pos + 1);
                    int bookIndex = this.workbook.rgr().kmb(refIndex);
                    int sheetIndex = this.workbook.rgr().kma(refIndex);
                    int row = BitConverter.ToInt32(this.tokens, pos + 3);
                    int column = ReferenceCodec.ReadUInt14(this.tokens, pos + 7);
                    // A cell in another book is read through its external link. A sheet outside
                    // the workbook sets hasError and adds 0.0 so the result keeps one item per
                    // token.
                    if (bookIndex != this.workbook.rgu())
                    {
                        this.ReadExternalValues(result, numeric, row, column, row, column, bookIndex, sheetIndex);
                    }
                    else if (sheetIndex < 0 || sheetIndex >= this.workbook.Count)
                    {
                        hasError = true;
                        result.Add(new CellValue2(0.0, 0, null));
                    }
                    else
                    {
                        Allocator cells = this.workbook.rgm(sheetIndex).Context();
                        this.ReadCell(result, cells, row, column, numeric);
                    }
                    pos += 9;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    int refIndex = BitConverter.ToUInt16(this.tokens, pos + 1);
                    int bookIndex = this.workbook.rgr().kmb(refIndex);
                    int sheetIndex = this.workbook.rgr().kma(refIndex);
                    int firstRow = BitConverter.ToInt32(this.tokens, pos + 3);
                    int lastRow = BitConverter.ToInt32(this.tokens, pos + 7);
                    int firstColumn = ReferenceCodec.ReadUInt14(this.tokens, pos + 11);
                    int lastColumn = ReferenceCodec.ReadUInt14(this.tokens, pos + 13);
                    if (firstRow > lastRow)
                    {
                        int swap = firstRow;
                        firstRow = lastRow;
                        lastRow = swap;
                    }
                    if (firstColumn > lastColumn)
                    {
                        int swap = firstColumn;
                        firstColumn = lastColumn;
                        lastColumn = swap;
                    }
                    if (bookIndex != this.workbook.rgu())
                    {
                        this.ReadExternalValues(result, numeric, firstRow, firstColumn, lastRow, lastColumn, bookIndex, sheetIndex);
                    }
                    else if (sheetIndex < 0 || sheetIndex >= this.workbook.Count)
                    {
                        hasError = true;
                        result.Add(new CellValue2(0.0, 0, null));
                    }
                    else
                    {
                        Allocator cells = this.workbook.rgm(sheetIndex).Context();
                        // As with names, a multi-row area is read down its first column and a
                        // single-row area across its columns.
                        if (firstRow != lastRow)
                        {
                            // Rows past GetOffset(0) are not read through ReadCell; each gets a
                            // blank placeholder built the way ReadCell builds a missing cell,
                            // keeping one item per row. Example: rows 5..8 with GetOffset(0)
                            // returning 6 read rows 5 and 6 and add placeholders for 7 and 8.
                            int lastUsedRow = cells.GetOffset(0);
                            for (int row = firstRow; row <= lastRow; row++)
                            {
                                if (row <= lastUsedRow)
                                {
                                    this.ReadCell(result, cells, row, firstColumn, numeric);
                                    continue;
                                }
                                CellValue2 placeholder = new CellValue2();
                                result.Add(placeholder);
                                if (cells.GetRowHeight(row) == 0.0 || cells.GetColumnWidthChars(firstColumn) == 0.0)
                                {
                                    placeholder.IsVisible = false;
                                }
                                placeholder.IsNull = true;
                                placeholder.ValueKind = ValueKind8.Blank;
                                CellFormat7 format = FormulaHelpers2.FindCell(cells, row, firstColumn);
                                if (numeric)
                                {
                                    placeholder.Value = 0.0;
                                }
                                else
                                {
                                    placeholder.Value = "";
                                }
                                if (format != null)
                                {
                                    placeholder.Position = format.OutlineLevel();
                                    placeholder.Text = format.Name();
                                    placeholder.HasError = format.IsAutoWrap();
                                }
                            }
                        }
                        else
                        {
                            for (int column = firstColumn; column <= lastColumn; column++)
                            {
                                this.ReadCell(result, cells, firstRow, column, numeric);
                            }
                        }
                    }
                    pos += 15;
                    break;
                }
                // Positionless codes add no value and are only skipped.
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
                default:
                    pos++;
                    break;
            }
        }
        // Any reference to a sheet outside the workbook discards everything collected, including
        // values from other tokens. The list is rebuilt from the literal values, or left empty
        // when there are none.
        if (hasError)
        {
            result = new ArrayList();
            if (this.values != null)
            {
                FormulaHelpers2.FillCellValues(this.values, result, numeric);
            }
        }
        return result;
    }

    /// <summary>
    /// Reads one cell into a new CellValue2, appends it to target and also returns it so callers
    /// can test IsNull. IsVisible is cleared when the row height or the column width is zero.
    /// numeric picks 0.0 instead of an empty string for blanks. Text, Position and HasError come
    /// from the cell's format record, or from FormulaHelpers2.FindCell when there is no cell.
    /// </summary>
    public CellValue2 ReadCell(ArrayList target, Allocator cells, int row, int column, bool numeric)
    {
        CellFormat7 format = null;
        CellValue2 value = new CellValue2();
        if (cells.GetRowHeight(row) == 0.0 || cells.GetColumnWidthChars(column) == 0.0)
        {
            value.IsVisible = false;
        }
        // A null result is handled as a blank cell that may still carry formatting found by
        // position.
        Cell cell = cells.GetCellOrCreate(row, column);
        if (cell == null)
        {
            value.IsNull = true;
            value.ValueKind = ValueKind8.Blank;
            format = FormulaHelpers2.FindCell(cells, row, column);
            if (numeric)
            {
                value.Value = 0.0;
            }
            else
            {
                value.Value = "";
            }
            if (format != null)
            {
                value.Position = format.OutlineLevel();
                value.Text = format.Name();
                value.HasError = format.IsAutoWrap();
            }
        }
        else
        {
            ValueKind8 cellKind = cell.ValueKind();
            value.IsNull = false;
            value.ValueKind = cellKind;
            // A cell that exists but is blank is marked null and gets the blank default, while
            // keeping its own format record.
            if (cellKind == ValueKind8.Blank)
            {
                value.IsNull = true;
                if (numeric)
                {
                    value.Value = 0.0;
                }
                else
                {
                    value.Value = "";
                }
            }
            else
            {
                value.Value = this.GetCellValue(cell);
            }
            // The format record is read only when IsValidState() is true. Without it, Text is
            // empty and Position 0, and HasError keeps its default.
            if (cell.IsValidState())
            {
                format = cell.GetRecord2();
            }
            if (format != null)
            {
                value.Text = format.Name();
                value.Position = format.OutlineLevel();
                value.HasError = format.IsAutoWrap();
            }
            else
            {
                value.Text = "";
                value.Position = 0;
            }
        }
        target.Add(value);
        return value;
    }

    /// <summary>
    /// Booleans map to 1 or 0, numbers and dates to their double, and every other kind to 0.0. Any
    /// exception while reading also gives 0.0.
    /// </summary>
    private double GetNumericValue(Cell cell)
    {
        double result;
        try
        {
            switch (cell.ValueKind())
            {
                case ValueKind8.Boolean:
                    result = cell.ToBoolean() ? 1 : 0;
                    break;
                case ValueKind8.Number:
                case ValueKind8.DateTime:
                    result = cell.ToDouble();
                    break;
                default:
                    result = 0.0;
                    break;
            }
        }
        catch
        {
            result = 0.0;
        }
        return result;
    }

    /// <summary>
    /// Booleans give ComputedValue and numbers and dates their double. Text-like kinds, Blank and
    /// Error included, give DisplayText. Any other kind or a read failure gives the int 0, not a
    /// double.
    /// </summary>
    private object GetCellValue(Cell cell)
    {
        object result;
        try
        {
            switch (cell.ValueKind())
            {
                case ValueKind8.Boolean:
                    result = cell.ComputedValue;
                    break;
                case ValueKind8.Number:
                case ValueKind8.DateTime:
                    result = cell.ToDouble();
                    break;
                case ValueKind8.String:
                case ValueKind8.Blank:
                case ValueKind8.Error:
                case ValueKind8.RichText:
                    result = cell.DisplayText;
                    break;
                default:
                    result = 0;
                    break;
            }
        }
        catch
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Without tokens, the book is rgu() and the sheet is CurrentSheetIndex. With tokens, the
    /// reference index is read at offset 5, the two bytes after the first token code, and resolved
    /// through rgr().kma for the sheet and rgr().kmb for the book. Only the first token is
    /// consulted.
    /// </summary>
    public void GetBounds(out int bookIndex, out int sheetIndex)
    {
        if (this.tokens == null)
        {
            bookIndex = this.workbook.rgu();
            sheetIndex = this.CurrentSheetIndex;
        }
        else
        {
            int pos = 4;
            int refIndex = BitConverter.ToUInt16(this.tokens, pos + 1);
            sheetIndex = this.workbook.rgr().kma(refIndex);
            bookIndex = this.workbook.rgr().kmb(refIndex);
        }
    }

    /// <summary>
    /// Same lookup as GetBounds, returning only the sheet part.
    /// </summary>
    public int GetSheetIndex()
    {
        if (this.tokens == null)
        {
            return this.CurrentSheetIndex;
        }
        int pos = 4;
        int refIndex = BitConverter.ToUInt16(this.tokens, pos + 1);
        return this.workbook.rgr().kma(refIndex);
    }

    /// <summary>
    /// Builds one buffer from comma-separated references. Each part is encoded by EncodeReference
    /// and stripped of its 4-byte header and 4-byte tail. The bodies follow a code-41 token, with a
    /// code-16 byte after every part but the first and a closing code-21 byte. kind becomes Union.
    /// </summary>
    private void BuildUnion(string[] parts)
    {
        // Outer parentheses are removed only when the first part starts with '('. The last part
        // then loses its last character.
        if (parts[0][0] == '(')
        {
            parts[0] = parts[0].Substring(1);
            string text = parts[parts.Length - 1];
            parts[parts.Length - 1] = text.Substring(0, text.Length - 1);
        }
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i] = parts[i].Trim();
        }
        // Only a leading '=' on the first part is dropped, after trimming.
        if (parts.Length > 0 && parts[0][0] == '=')
        {
            parts[0] = parts[0].Substring(1);
        }
        ArrayList arrayList = new ArrayList(parts.Length);
        // The stream length starts at 3 for the 41 token, plus one byte for each 16 separator
        // (parts.Length-1), plus one for the closing 21.
        int num = 3 + parts.Length - 1 + 1;
        for (int j = 0; j < parts.Length; j++)
        {
            byte[] array = this.EncodeReference(parts[j]);
            // Each body is the token stream without its 8 framing bytes, for example 9 bytes from
            // a 17-byte cell buffer.
            byte[] array2 = new byte[array.Length - 8];
            Array.Copy(array, 4, array2, 0, array2.Length);
            arrayList.Add(array2);
            num += array2.Length;
        }
        // Worked example for two cells: num = 3 + 1 + 1 + 9 + 9 = 23, so the buffer is 31 bytes.
        // Its stream runs from offset 4 through 26, and 4 trailing bytes follow.
        byte[] array3 = new byte[num + 8];
        Array.Copy(BitConverter.GetBytes(num), 0, array3, 0, 4);
        int num2 = 4;
        array3[num2] = 41;
        // The 41 token's value is num - 4: the operand bodies and separators, without the 41 token
        // itself and the closing 21. For two cells it is 9 + 9 + 1 = 19.
        Array.Copy(BitConverter.GetBytes((ushort)(num - 4)), 0, array3, num2 + 1, 2);
        num2 += 3;
        for (int k = 0; k < arrayList.Count; k++)
        {
            byte[] array4 = (byte[])arrayList[k];
            Array.Copy(array4, 0, array3, num2, array4.Length);
            num2 += array4.Length;
            if (k > 0)
            {
                array3[num2++] = 16;
            }
        }
        array3[num2++] = 21;
        this.tokens = array3;
        this.kind = ValueKind4.Union;
    }

    /// <summary>
    /// Maps a sheet position in the current book (rgu()) to the reference index stored at offset 5
    /// of the tokens, through rgr().kly.
    /// </summary>
    internal int GetSheetRef(int index)
    {
        return this.workbook.rgr().kly(this.workbook.rgu(), index);
    }

    /// <summary>
    /// Case-insensitive match by comparing uppercased names. It returns the first matching
    /// position, or -1 when no sheet matches.
    /// </summary>
    internal int FindSheetIndex(string name)
    {
        for (int i = 0; i < this.workbook.Count; i++)
        {
            if (name.ToUpper() == this.workbook.rgm(i).SheetName().ToUpper())
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Null and empty text give null without touching tokens or kind. Otherwise ParseText decides,
    /// and its result is also stored in values.
    /// </summary>
    private ArrayList ParseFormula(string text)
    {
        if (text == null)
        {
            return null;
        }
        if (text == "")
        {
            return null;
        }
        this.values = this.ParseText(text);
        return this.values;
    }

    /// <summary>
    /// Number of values the operand yields, chosen by kind. A multi-row area or name counts its
    /// rows, and otherwise its columns.
    /// </summary>
    public int CountValues()
    {
        // When literal values exist and the tokens fail HasValidReferences (null tokens included),
        // the literal count is used.
        if (this.values != null && !this.HasValidReferences)
        {
            return this.values.Count;
        }
        switch (this.kind)
        {
            case ValueKind4.None:
                return 0;
            case ValueKind4.Array:
            case ValueKind4.TextArray:
                if (this.values == null)
                {
                    return 0;
                }
                return this.values.Count;
            case ValueKind4.Cell:
                return 1;
            case ValueKind4.Area:
            {
                // ReadFirstRow reads the row at +7 and ReadRowIndex the row at +3, so rows 4..9
                // give 6. A single-row area counts its columns instead.
                int rows = this.ReadFirstRow() - this.ReadRowIndex() + 1;
                if (rows != 1)
                {
                    return rows;
                }
                return this.ReadLastColumn() - this.ReadFirstColumn() + 1;
            }
            case ValueKind4.Name:
            {
                CellRange6 range = this.GetAreaInfo();
                if (range == null)
                {
                    return 0;
                }
                // A range one column wide counts its height; any other range counts its width.
                if (range.Width() == 1)
                {
                    return range.Height();
                }
                return range.Width();
            }
            // Counts one for each cell token. Each area adds its rows when it spans several rows,
            // otherwise its columns. Positionless codes add nothing. Example: a cell plus an area
            // of rows 1..3 gives 1 + 3 = 4.
            case ValueKind4.Union:
            {
                if (this.tokens == null)
                {
                    return 0;
                }
                int count = 0;
                int pos = 4;
                while (pos < this.tokens.Length - 4)
                {
                    byte token = this.tokens[pos];
                    switch (token)
                    {
                        case 41:
                        case 73:
                        case 105:
                            pos += 3;
                            break;
                        case 58:
                        case 90:
                        case 122:
                            count++;
                            pos += 9;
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
                        case 59:
                        case 91:
                        case 123:
                        {
                            int firstRow = BitConverter.ToInt32(this.tokens, pos + 3);
                            int lastRow = BitConverter.ToInt32(this.tokens, pos + 7);
                            int firstColumn = ReferenceCodec.ReadUInt14(this.tokens, pos + 11);
                            int lastColumn = ReferenceCodec.ReadUInt14(this.tokens, pos + 13);
                            if (firstRow > lastRow)
                            {
                                int swap = firstRow;
                                firstRow = lastRow;
                                lastRow = swap;
                            }
                            if (firstColumn > lastColumn)
                            {
                                int swap = firstColumn;
                                firstColumn = lastColumn;
                                lastColumn = swap;
                            }
                            if (firstRow != lastRow)
                            {
                                count += lastRow - firstRow + 1;
                            }
                            else
                            {
                                count += lastColumn - firstColumn + 1;
                            }
                            pos += 15;
                            break;
                        }
                        default:
                            pos++;
                            break;
                    }
                }
                return count;
            }
            default:
                // Any other kind is rejected with an InvalidFormat CriteriaException.
                throw new CriteriaException(StatusCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
    }

    /// <summary>
    /// Handles three shapes of text: a braced array literal, which fills the returned list and sets
    /// kind to Array or TextArray; a list containing commas, which BuildUnion encodes; and a single
    /// reference, which EncodeReference encodes. Only the array shape returns a list; the others
    /// return null and fill tokens. The text must not be empty, because its first character is
    /// read.
    /// </summary>
    private ArrayList ParseText(string text)
    {
        if (text[0] == '{')
        {
            // A missing closing brace or an empty body throws InvalidFormat.
            if (text[text.Length - 1] != '}')
            {
                throw new CriteriaException(StatusCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            }
            string body = text.Substring(1, text.Length - 2).Trim();
            if (body == "")
            {
                throw new CriteriaException(StatusCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            }
            ArrayList result = new ArrayList();
            // kind starts as Array. It becomes TextArray at the first item that is neither
            // numeric, an identifier, nor one of the two fixed texts compared below.
            string[] items = FormulaHelper.SplitOutsideQuotes(body, ',');
            this.kind = ValueKind4.Array;
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = items[i].Trim();
                try
                {
                    if (SpreadsheetUtilities.IsNumericLiteral(items[i]))
                    {
                        double number = EnumTextConverter2.ParseDouble(items[i]);
                        result.Add(number);
                    }
                    else if (CodeConverter.IsValidIdentifier(items[i]))
                    {
                        result.Add(items[i]);
                    }
                    else if (items[i].ToUpper() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                    {
                        result.Add(1.0);
                    }
                    else if (items[i].ToUpper() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                    {
                        result.Add(0.0);
                    }
                    else
                    {
                        this.kind = ValueKind4.TextArray;
                        // This break leaves the for loop, not just the try; every item is then
                        // re-read as text below.
                        break;
                    }
                }
                catch (Exception)
                {
                    throw new CriteriaException(StatusCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                }
            }
            // In a text array every item is a string, numbers included. An item starting with a
            // quote loses its first and last characters and is trimmed, so "abc" becomes abc.
            if (this.kind == ValueKind4.TextArray)
            {
                result.Clear();
                for (int i = 0; i < items.Length; i++)
                {
                    string item = items[i].Trim();
                    if (item != null && item != "" && item[0] == '"')
                    {
                        item = item.Substring(1, item.Length - 2).Trim();
                    }
                    result.Add(item);
                }
            }
            return result;
        }
        // Text with a comma is split by FormulaHelpers2.SplitQuoted. Only more than one part makes
        // a union; otherwise the text is handled as a single reference.
        if (text.IndexOf(',') != -1)
        {
            string[] parts = FormulaHelpers2.SplitQuoted(text);
            if (parts.Length > 1)
            {
                this.BuildUnion(parts);
                return null;
            }
        }
        // One pair of outer parentheses around a single reference is removed.
        if (text[0] == '(' && text[text.Length - 1] == ')')
        {
            text = text.Substring(1, text.Length - 2);
        }
        this.tokens = this.EncodeReference(text);
        // A name reference has already set kind to Name in EncodeReference. Otherwise a 17-byte
        // buffer means a single cell and any other length an area. A null buffer leaves kind as
        // EncodeReference set it.
        if (this.kind != ValueKind4.Name && this.tokens != null)
        {
            if (this.tokens.Length == 17)
            {
                this.kind = ValueKind4.Cell;
            }
            else
            {
                this.kind = ValueKind4.Area;
            }
        }
        return null;
    }

    /// <summary>
    /// Encodes an address whose sheet part matched no local sheet. FormulaHelper.ParseReference
    /// turns the book text into a reference index and a book index. The address then becomes an
    /// area, cell or name token laid out as in EncodeReference, and the reference index is written
    /// at offset 5. Names are looked up case-insensitively among the link's entries and must exist,
    /// or NameNotFound is thrown.
    /// </summary>
    private byte[] EncodeExternalReference(string bookName, string address)
    {
        int[] reference = FormulaHelper.ParseReference(this.workbook, bookName);
        int refIndex = reference[0];
        int bookIndex = reference[1];
        int separator = address.IndexOf(':');
        int row = 0;
        int column = 0;
        int pos = 4;
        byte[] result;
        if (separator != -1)
        {
            this.kind = ValueKind4.Area;
            // Area buffer: 23 bytes, header 15 (23 minus 8) and code 59 at offset 4. The first
            // corner goes to +3 and +11, the second to +7 and +13.
            result = new byte[23];
            result[0] = 15;
            result[pos] = 59;
            string first = address.Substring(0, separator).Trim();
            this.TryParseAddress(first, true, out row, out column);
            ReferenceCodec.WriteInt32Offset(result, pos + 3, row, 0, true, false);
            ReferenceCodec.WriteShortOffsetAlt(result, pos + 11, column, 0, true, false);
            string last = address.Substring(separator + 1).Trim();
            this.TryParseAddress(last, true, out row, out column);
            ReferenceCodec.WriteInt32Offset(result, pos + 7, row, 0, true, false);
            ReferenceCodec.WriteShortOffsetAlt(result, pos + 13, column, 0, true, false);
        }
        else if (this.TryParseAddress(address, false, out row, out column))
        {
            // Cell buffer: 17 bytes, header 9, code 58, with the row at +3 and the column at +7.
            result = new byte[17];
            result[0] = 9;
            result[pos] = 58;
            this.kind = ValueKind4.Cell;
            ReferenceCodec.WriteInt32Offset(result, pos + 3, row, 0, true, false);
            ReferenceCodec.WriteShortOffsetAlt(result, pos + 7, column, 0, true, false);
        }
        else
        {
            Hyperlink3 link = this.workbook.rgg().ahio(bookIndex);
            int nameIndex = -1;
            for (int i = 0; i < link.Entries().Count; i++)
            {
                CellRecord3 entry = (CellRecord3)link.Entries()[i];
                if (entry.Text().ToUpper() == address.ToUpper())
                {
                    nameIndex = i;
                    break;
                }
            }
            if (nameIndex == -1)
            {
                throw new CriteriaException(StatusCode.NameNotFound, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            }
            result = new byte[15];
            result[0] = 7;
            result[pos] = 57;
            // The name index is stored 1-based, as 2 bytes at +3.
            Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, result, pos + 3, 2);
            this.kind = ValueKind4.Name;
        }
        // The reference index fills bytes 5-6, right after the code, in each of the three shapes.
        Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, result, 5, 2);
        return result;
    }

    /// <summary>
    /// Turns a single reference text into a token buffer and sets kind. A leading '=' is dropped
    /// and the rest uppercased. An optional sheet part, found by the first pattern, picks the
    /// sheet, and an unknown sheet is handed to EncodeExternalReference. The rest becomes an area
    /// (23 bytes), a positionless code-60 token (17 bytes), a cell (17 bytes), or a name (15 bytes,
    /// or the name's own stored bytes).
    /// </summary>
    private byte[] EncodeReference(string text)
    {
        if (text[0] == '=')
        {
            text = text.Substring(1).ToUpper();
        }
        else
        {
            text = text.ToUpper();
        }
        Regex regex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        Match sheetMatch = regex.Match(text);
        // Without a sheet part, the sheet position defaults to CurrentSheetIndex.
        int sheetIndex = this.CurrentSheetIndex;
        bool hasSheet = false;
        if (sheetMatch.Success)
        {
            hasSheet = true;
            this.kind = ValueKind4.Cell;
            // The text before the match is the sheet name; the address starts one character after
            // the match.
            string sheetName = text.Substring(0, sheetMatch.Index).Trim();
            // A quoted name loses its quotes and has one fixed text replaced. It must not be empty
            // afterwards, or InvalidSheetName is thrown.
            if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
                sheetName = sheetName.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                if (sheetName == null || sheetName == "")
                {
                    throw new CriteriaException(StatusCode.InvalidSheetName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                }
            }
            sheetIndex = this.FindSheetIndex(sheetName);
            text = text.Substring(sheetMatch.Index + 1).Trim();
            if (sheetIndex == -1)
            {
                return this.EncodeExternalReference(sheetName, text);
            }
        }
        regex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        // The reference index comes from the chosen sheet before the address is parsed; a global
        // name replaces it below.
        int sheetRef = this.GetSheetRef(sheetIndex);
        Match areaMatch = regex.Match(text);
        int row = 0;
        int column = 0;
        byte[] result = null;
        int pos = 4;
        if (areaMatch.Success)
        {
            this.kind = ValueKind4.Area;
            result = new byte[23];
            result[0] = 15;
            result[pos] = 59;
            string first = text.Substring(0, areaMatch.Index).Trim();
            // Parsed corners are written straight into the buffer, the first corner to row +3 and
            // column +11, the second to +7 and +13.
            this.TryParseAddress(first, true, out row, out column);
            ReferenceCodec.WriteInt32Offset(result, pos + 3, row, 0, true, false);
            ReferenceCodec.WriteShortOffsetAlt(result, pos + 11, column, 0, true, false);
            string last = text.Substring(areaMatch.Index + 1).Trim();
            this.TryParseAddress(last, true, out row, out column);
            ReferenceCodec.WriteInt32Offset(result, pos + 7, row, 0, true, false);
            ReferenceCodec.WriteShortOffsetAlt(result, pos + 13, column, 0, true, false);
        }
        else if (text.ToUpper() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
        {
            // A text equal to a fixed value gives a 17-byte buffer with code 60 and no
            // coordinates. HasValidReferences rejects that code and ReadValues skips it.
            result = new byte[17];
            result[0] = 9;
            result[pos] = 60;
        }
        else if (this.TryParseAddress(text, false, out row, out column))
        {
            result = new byte[17];
            result[0] = 9;
            result[pos] = 58;
            this.kind = ValueKind4.Cell;
            ReferenceCodec.WriteInt32Offset(result, pos + 3, row, 0, true, false);
            ReferenceCodec.WriteShortOffsetAlt(result, pos + 7, column, 0, true, false);
        }
        else
        {
            bool isGlobal = false;
            int nameIndex;
            if (hasSheet)
            {
                // A sheet-qualified name is looked up in that sheet's scope. An unqualified name
                // is looked up first in the scope given by sheet.RowCount(), then with -1, which
                // marks it global and switches the reference index to kly(rgu(), 65535).
                nameIndex = this.workbook.rft().ouq(text, sheetIndex);
            }
            else
            {
                nameIndex = this.workbook.rft().ouq(text, this.sheet.RowCount());
                if (nameIndex == -1)
                {
                    nameIndex = this.workbook.rft().ouq(text, -1);
                    isGlobal = true;
                    sheetRef = this.workbook.rgr().kly(this.workbook.rgu(), 65535);
                }
            }
            // An unknown name throws InvalidReference unless the text matches the third pattern;
            // then null is returned and tokens end up null.
            if (nameIndex == -1)
            {
                regex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                if (!regex.Match(text).Success)
                {
                    throw new CriteriaException(StatusCode.InvalidReference, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                }
                return null;
            }
            CellRecord record = this.workbook.rft().ouq(nameIndex);
            // A name found in the local scope is returned as a copy of its own stored bytes
            // instead of a name token. kind is not set to Name and no reference index is written.
            // Null data also yields null.
            if (!hasSheet && !isGlobal)
            {
                byte[] data = record.Data();
                if (data == null)
                {
                    return null;
                }
                result = new byte[data.Length];
                Array.Copy(data, result, data.Length);
                return result;
            }
            result = new byte[15];
            result[0] = 7;
            result[pos] = 57;
            Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, result, pos + 3, 2);
            this.kind = ValueKind4.Name;
        }
        // Bytes 5-6 receive the reference index for every shape built above, the positionless
        // token included.
        Array.Copy(BitConverter.GetBytes((ushort)sheetRef), 0, result, 5, 2);
        return result;
    }

    /// <summary>
    /// Wraps RecordEncoder.TryParseCellAddress and discards its four extra flags, keeping only the
    /// row, the column and the success result.
    /// </summary>
    private bool TryParseAddress(string text, bool allowRange, out int row, out int column)
    {
        bool rowFlag = false;
        bool columnFlag = false;
        bool extraRowFlag = false;
        bool extraColumnFlag = false;
        return RecordEncoder.TryParseCellAddress(text, out row, out column, allowRange, ref rowFlag, ref columnFlag, ref extraRowFlag, ref extraColumnFlag);
    }

    /// <summary>
    /// True only for a 23-byte area buffer whose two row fields differ, that is, an area of more
    /// than one row. A single-row area gives false.
    /// </summary>
    public bool IsRangeToken()
    {
        if (this.tokens == null || this.tokens.Length != 23)
        {
            return false;
        }
        int pos = 4;
        return BitConverter.ToInt32(this.tokens, pos + 3) != BitConverter.ToInt32(this.tokens, pos + 7);
    }

    /// <summary>
    /// Range of the name that the first token refers to, or null when kind is not Name, when the
    /// token code is not a name code, or when the record is missing.
    /// </summary>
    public CellRange6 GetAreaInfo()
    {
        if (this.kind != ValueKind4.Name)
        {
            return null;
        }
        CellRecord record = null;
        int pos = 4;
        byte token = this.tokens[pos];
        switch (token)
        {
            case 35:
            case 67:
            case 99:
                record = this.workbook.rft().ouq(BitConverter.ToInt16(this.tokens, pos + 1) - 1);
                break;
            case 57:
            case 89:
            case 105:
            {
                int refIndex = BitConverter.ToInt16(this.tokens, pos + 1);
                // For the 7-byte form, the record is read only when rgr().klz resolves the
                // reference index to a sheet other than -1.
                int sheetIndex = this.workbook.rgr().klz(this.workbook, refIndex);
                if (sheetIndex != -1)
                {
                    record = this.workbook.rft().ouq(BitConverter.ToInt16(this.tokens, pos + 3) - 1);
                }
                break;
            }
        }
        if (record == null)
        {
            return null;
        }
        return record.GetRange();
    }

    /// <summary>
    /// Reads the row at +3 whatever the kind: a cell's row or an area's first stored row. Without
    /// tokens it returns 0.
    /// </summary>
    public int ReadRowIndex()
    {
        if (this.tokens != null)
        {
            int pos = 4;
            return BitConverter.ToInt32(this.tokens, pos + 3);
        }
        return 0;
    }

    /// <summary>
    /// For Cell the column at +7; for Area the column at +11, the area's first stored column. Any
    /// other kind gives 0.
    /// </summary>
    public int ReadFirstColumn()
    {
        if (this.tokens == null)
        {
            return 0;
        }
        int pos = 4;
        switch (this.kind)
        {
            case ValueKind4.Cell:
                return ReferenceCodec.ReadUInt14(this.tokens, pos + 7);
            case ValueKind4.Area:
                return ReferenceCodec.ReadUInt14(this.tokens, pos + 11);
            default:
                return 0;
        }
    }

    /// <summary>
    /// For Cell the row at +3. For Area the row at +7, the area's second stored row, which
    /// CountValues uses as the end of the row span.
    /// </summary>
    public int ReadFirstRow()
    {
        if (this.tokens == null)
        {
            return 0;
        }
        int pos = 4;
        switch (this.kind)
        {
            case ValueKind4.Cell:
                return BitConverter.ToInt32(this.tokens, pos + 3);
            case ValueKind4.Area:
                return BitConverter.ToInt32(this.tokens, pos + 7);
            default:
                return 0;
        }
    }

    /// <summary>
    /// For Cell the same column as ReadFirstColumn, so a cell counts one column wide. For Area the
    /// column at +13.
    /// </summary>
    public int ReadLastColumn()
    {
        if (this.tokens == null)
        {
            return 0;
        }
        int pos = 4;
        switch (this.kind)
        {
            case ValueKind4.Cell:
                return ReferenceCodec.ReadUInt14(this.tokens, pos + 7);
            case ValueKind4.Area:
                return ReferenceCodec.ReadUInt14(this.tokens, pos + 13);
            default:
                return 0;
        }
    }

    public ValueKind4 GetOperandKind()
    {
        return this.kind;
    }

    public void SetOperandKind(ValueKind4 value)
    {
        this.kind = value;
    }

    /// <summary>
    /// Copies kind, values and tokens from another operand, then rewrites the indices inside the
    /// copied tokens for the target workbook. Name indices are remapped through
    /// _deepManager.Registry and reference indices through _deepManager.Lookup, while unmapped
    /// cross-book references are resolved or replaced by a default. The source buffer is never
    /// modified.
    /// </summary>
    public void CopyTokensFrom(FormulaBase _deepSourceRecord, int _deepFlags, PropertyBag _deepManager)
    {
        FormulaBuilder source = _deepSourceRecord as FormulaBuilder;
        if (source == null)
        {
            // A source that is not a FormulaBuilder must be a ParsedFormula; its Clone() supplies
            // the fields.
            source = ((ParsedFormula)_deepSourceRecord).Clone();
        }
        this.kind = source.kind;
        if (source.values != null)
        {
            // values becomes a new list over the same items, while tokens gets a byte-for-byte
            // copy.
            this.values = new ArrayList(source.values.Count);
            this.values.AddRange(source.values);
        }
        if (source.tokens == null)
        {
            this.tokens = null;
            return;
        }
        this.tokens = new byte[source.tokens.Length];
        Array.Copy(source.tokens, this.tokens, this.tokens.Length);
        // A detached copy keeps the source indices unchanged.
        if (_deepManager.IsDetached)
        {
            return;
        }
        bool sameBook = object.ReferenceEquals(source.workbook, this.workbook);
        // Within the same book, KeepReferences leaves every index as it was.
        if (_deepManager.DefaultTarget == CopyFlag.KeepReferences && sameBook)
        {
            return;
        }
        // Fallback reference index for cross-book cell and area references that cannot be mapped:
        // the existing entry for rgu() with 65535 and 65535, or a new one created through kly.
        int defaultRef = this.workbook.rgr().klz(this.workbook.rgu(), 65535, 65535);
        if (defaultRef == -1)
        {
            defaultRef = this.workbook.rgr().kly((ushort)this.workbook.rgu(), (ushort)65535, (ushort)65535);
        }
        byte[] array = this.tokens;
        int num = 4;
        while (num < array.Length - 4)
        {
            byte b = array[num];
            switch (b)
            {
                case 41:
                case 73:
                case 105:
                    num += 3;
                    break;
                case 35:
                case 67:
                case 99:
                {
                    // Name indices are 1-based in the buffer, so 1 is subtracted for the Registry
                    // key and added back when the mapped index is written.
                    int nameIndex = BitConverter.ToUInt16(array, num + 1) - 1;
                    if (_deepManager.Registry[nameIndex] != null)
                    {
                        nameIndex = (int)_deepManager.Registry[nameIndex];
                        Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, array, num + 1, 2);
                    }
                    num += 5;
                    break;
                }
                case 57:
                case 89:
                case 121:
                {
                    int refIndex = BitConverter.ToUInt16(array, num + 1);
                    CellAddress address = source.workbook.rgr().klz(refIndex);
                    if (_deepManager.Lookup[refIndex] != null)
                    {
                        refIndex = (int)_deepManager.Lookup[refIndex];
                        Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, array, num + 1, 2);
                    }
                    // The name index is remapped only when the name belonged to the source's own
                    // book, judged by the source address's ColumnIndex against
                    // source.workbook.rgu().
                    if (address.ColumnIndex == source.workbook.rgu())
                    {
                        int nameIndex = BitConverter.ToUInt16(array, num + 3) - 1;
                        if (_deepManager.Registry[nameIndex] != null)
                        {
                            nameIndex = (int)_deepManager.Registry[nameIndex];
                            Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, array, num + 3, 2);
                        }
                    }
                    num += 7;
                    break;
                }
                case 58:
                case 59:
                case 90:
                case 91:
                case 122:
                case 123:
                {
                    int refIndex = BitConverter.ToUInt16(array, num + 1);
                    // Lookup entries take priority. Without one, a cross-book copy resolves the
                    // index through RangeEvaluator.ResolveCellIndex and falls back to defaultRef
                    // on -1. Same-book references without a Lookup entry stay unchanged.
                    if (_deepManager.Lookup[refIndex] != null)
                    {
                        refIndex = (int)_deepManager.Lookup[refIndex];
                        Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, array, num + 1, 2);
                    }
                    else if (!sameBook)
                    {
                        refIndex = RangeEvaluator.ResolveCellIndex(refIndex, source.workbook, this.workbook, _deepManager.Lookup, _deepManager.Cache);
                        if (refIndex == -1)
                        {
                            refIndex = defaultRef;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, array, num + 1, 2);
                    }
                    // Cell tokens are 9 bytes and area tokens 15, as in the other scanners.
                    if (b == 58 || b == 90 || b == 122)
                    {
                        num += 9;
                    }
                    else
                    {
                        num += 15;
                    }
                    break;
                }
                case 60:
                case 92:
                case 124:
                    num += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    num += 15;
                    break;
                default:
                    num++;
                    break;
            }
        }
    }

    /// <summary>
    /// When SerializerDispatch.IsValid accepts the tokens, the buffer is dropped and the operand
    /// becomes a literal array. With no values it becomes a single 0.0 of kind Array. Otherwise
    /// reference kinds become TextArray if any value is a string or bool, and Array if not; Array
    /// and TextArray keep their kind.
    /// </summary>
    public void ResolveOperands()
    {
        if (this.tokens == null)
        {
            return;
        }
        if (!SerializerDispatch.IsValid(this.tokens, -1, -1, this.workbook))
        {
            return;
        }
        this.tokens = null;
        if (this.values == null)
        {
            this.values = new ArrayList();
            this.values.Add(0.0);
            this.kind = ValueKind4.Array;
            return;
        }
        switch (this.kind)
        {
            case ValueKind4.None:
            case ValueKind4.Cell:
            case ValueKind4.Area:
            case ValueKind4.Name:
            case ValueKind4.Union:
                foreach (object text in this.values)
                {
                    if (text is string || text is bool)
                    {
                        this.kind = ValueKind4.TextArray;
                        return;
                    }
                }
                this.kind = ValueKind4.Array;
                return;
        }
    }

    /// <summary>
    /// Builds a ParsedFormula on the same workbook and sheet. It gets a new list over the same
    /// values, the tokens passed through StreamEncoder.EncodeRecords(tokens, -1), and the same
    /// kind.
    /// </summary>
    internal ParsedFormula CreateCopy()
    {
        ParsedFormula copy = new ParsedFormula(this.workbook, this.sheet);
        if (this.values != null)
        {
            copy.ArrayValues = new ArrayList();
            copy.ArrayValues.AddRange(this.values);
        }
        if (this.tokens != null)
        {
            copy.Tokens = StreamEncoder.EncodeRecords(this.tokens, -1);
        }
        copy.ValueKind = this.kind;
        return copy;
    }
}
