/*
 * Holds the parsed form of a name formula: a token byte array whose first two bytes store the
 * length of the rest, a list of constant values, and a kind that marks it as a constant array,
 * text array, cell, area, name or union. Parsing runs from the string constructor through
 * ParseValues and ParseConstants, which either build the constant list or call ParseReference,
 * ParseExternalReference or ParseArray to write tokens and set the kind. Readers such as
 * ReadValues, BuildValueList, CellCount and the validity properties walk the tokens from byte 2.
 * They step over each token by a fixed length and resolve sheets and books through the workbook
 * context. Several readers fall back to the cached constants when tokens cannot be resolved, and
 * RemapTokens and Clone copy the state into another formula or a FormulaBuilder.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

/// <summary>
/// Parsed tokens and constant values of a name formula.
/// </summary>
internal partial class ParsedFormula : FormulaBase
{
    #region Fields
    /// <summary>
    /// Workbook context used for every lookup: reference indexes through rgr(), name records
    /// through rft(), sheets through rgm() and formula text through rfp(). It must be set before
    /// any parsing runs.
    /// </summary>
    private WorkbookContext m_book;
    /// <summary>
    /// Owning sheet; SheetIndex reads its Count(), and ParseReference passes its RowCount() as the
    /// first scope when it looks up a bare name.
    /// </summary>
    private Worksheet2 m_sheet;
    /// <summary>
    /// Token bytes: bytes 0 and 1 hold the length of the rest in BitConverter order, and the first
    /// token starts at byte 2. A lone cell or name reference takes 9 bytes and a lone area 13,
    /// lengths that several readers test for directly.
    /// </summary>
    private byte[] m_data = null;
    /// <summary>
    /// Constants parsed from a braced list or assigned through ArrayValues; the readers use them
    /// instead of the tokens or as a fallback when tokens cannot be resolved.
    /// </summary>
    private ArrayList m_values = null;
    /// <summary>
    /// Kind of the parsed formula; it decides how FormulaText, CellCount, StartColumn and the other
    /// field readers interpret m_data.
    /// </summary>
    private ValueKind4 m_nameType;

    #endregion

    #region Properties

    private int SheetIndex
    {
        // Returns m_sheet.Count(). It serves as the default sheet when a reference names none, and
        // as the answer of ReferencedRow and GetPosition when there are no tokens.
        get { return m_sheet.Count(); }
    }

    /// <summary>
    /// Gets or sets the sheet that owns the formula.
    /// </summary>
    internal Worksheet2 Sheet
    {
        get { return m_sheet; }
        set { m_sheet = value; }
    }

    private bool IsExternalName
    {
        get
        {
            if (null == m_data)
            {
                return false;
            }
            // Only the first token at offset 2 is examined; bytes after it have no effect on the
            // answer.
            return 41 == m_data[2];
        }
    }

    /// <summary>
    /// Gets a value indicating whether all references of the tokens can be resolved.
    /// </summary>
    public bool IsValidReference
    {
        // Walks every token from byte 2 and answers false at the first one that cannot be
        // resolved, and also false when there are no tokens. Tokens 41, 73 and 105 carry a 2-byte
        // operand and are stepped over as 3 bytes; 21 and unlisted bytes are stepped over as 1.
        get
        {
            if (m_data == null)
                return false;

            // Bytes 0 and 1 hold the length, so the first token sits at offset 2.
            int index = 2;
            CellAddress address = null;
            int refIndex = -1;
            while (index < m_data.Length)
            {
                byte token = m_data[index];
                switch (token)
                {
                    case 21:
                        index++;
                        break;
                    case 41:
                    case 73:
                    case 105:
                        index += 3;
                        break;
                    case 57:
                    case 89:
                    case 121:
                        {
                            // Name token layout: 2-byte reference index at +1 and a one-based
                            // 2-byte name index at +3, 7 bytes in all. The resolved address must
                            // have a ColumnIndex equal to rgu(), and a name record that exists
                            // must yield a range.
                            refIndex = BitConverter.ToInt16(m_data, index + 1);
                            address = m_book.rgr().klz(refIndex);
                            if (address.ColumnIndex != m_book.rgu())
                                return false;
                            // The stored name index is one-based, hence the minus one; a record
                            // that is not found does not make the check fail.
                            CellRecord record = m_book.rft().ouq(BitConverter.ToInt16(m_data, index + 3) - 1);
                            if (record != null && record.GetRange() == null)
                                return false;
                            index += 7;
                            break;
                        }
                    case 58:
                    case 90:
                    case 122:
                        // Cell token layout: reference index at +1, row at +3 and a column byte at
                        // +5, 7 bytes in all. Besides the ColumnIndex test, RowIndex and
                        // SheetIndex of the resolved address must both lie between 0 and
                        // m_book.Count - 1.
                        refIndex = BitConverter.ToUInt16(m_data, index + 1);
                        address = m_book.rgr().klz(refIndex);
                        if (address.ColumnIndex != m_book.rgu())
                            return false;
                        if (address.RowIndex < 0 || address.RowIndex >= m_book.Count)
                            return false;
                        if (address.SheetIndex < 0 || address.SheetIndex >= m_book.Count)
                            return false;
                        index += 7;
                        break;
                    case 59:
                    case 91:
                    case 123:
                        // Area token layout: reference index at +1, first and last row at +3 and
                        // +5, first and last column bytes at +7 and +9, 11 bytes in all. It is
                        // checked the same way as a single cell.
                        refIndex = BitConverter.ToUInt16(m_data, index + 1);
                        address = m_book.rgr().klz(refIndex);
                        if (address.ColumnIndex != m_book.rgu())
                            return false;
                        if (address.RowIndex < 0 || address.RowIndex >= m_book.Count)
                            return false;
                        if (address.SheetIndex < 0 || address.SheetIndex >= m_book.Count)
                            return false;
                        index += 11;
                        break;
                    // These six tokens are among those HasErrorReference reports, and meeting any
                    // of them makes the whole formula invalid.
                    case 60:
                    case 61:
                    case 92:
                    case 93:
                    case 124:
                    case 125:
                        return false;
                    default:
                        index++;
                        break;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Gets a value indicating whether a referenced cell is visible.
    /// </summary>
    public bool HasValidRanges
    {
        // Answers whether at least one referenced cell is visible, meaning both its row height and
        // its column width are non-zero. It returns true as soon as such a cell is found, true
        // with no tokens, and true for cell or area references into another book. It returns false
        // only after the walk ends without a visible cell.
        get
        {
            if (m_data == null)
                return true;

            int index = 2;
            int sheetIndex = -1;
            int bookIndex = -1;
            int refIndex = -1;
            Allocator sheet = null;
            while (index < m_data.Length)
            {
                byte token = m_data[index];
                switch (token)
                {
                    case 41:
                    case 73:
                    case 105:
                        index += 3;
                        break;
                    case 57:
                    case 89:
                    case 121:
                        {
                            refIndex = BitConverter.ToInt16(m_data, index + 1);
                            if (bookIndex != m_book.rgu())
                                return true;
                            sheetIndex = m_book.rgr().kma(refIndex);
                            CellRecord record = m_book.rft().ouq(BitConverter.ToInt16(m_data, index + 3) - 1);
                            if (record != null)
                            {
                                // A name record without a range counts as visible. Otherwise the
                                // bounds are ordered so that first is not past last, and X is then
                                // passed as the row and Y as the column.
                                CellRange6 range = record.GetRange();
                                if (range == null)
                                    return true;
                                sheet = range.SheetData().Context();
                                RangeBounds bounds = range.Bounds;
                                int firstX = bounds.FirstX;
                                int firstY = bounds.FirstY;
                                int lastX = bounds.LastX;
                                int lastY = bounds.LastY;
                                if (firstX > lastX)
                                {
                                    int temp = firstX;
                                    firstX = lastX;
                                    lastX = temp;
                                }
                                if (firstY > lastY)
                                {
                                    int temp = firstY;
                                    firstY = lastY;
                                    lastY = temp;
                                }
                                // A range spanning several X values is tested along X at the first
                                // Y only; a single-X range is tested along Y. For example, X 2..4
                                // at Y 1 is visible if column 1 has width and any of rows 2, 3 or
                                // 4 has height.
                                if (firstX != lastX)
                                {
                                    if (sheet.GetColumnWidthChars(firstY) != 0d)
                                    {
                                        for (; firstX <= lastX; firstX++)
                                        {
                                            if (sheet.GetRowHeight(firstX) != 0d)
                                                return true;
                                        }
                                    }
                                }
                                else if (sheet.GetRowHeight(firstX) != 0d)
                                {
                                    for (; firstY <= lastY; firstY++)
                                    {
                                        if (sheet.GetColumnWidthChars(firstY) != 0d)
                                            return true;
                                    }
                                }
                            }
                            index += 7;
                            break;
                        }
                    case 58:
                    case 90:
                    case 122:
                        refIndex = BitConverter.ToUInt16(m_data, index + 1);
                        bookIndex = m_book.rgr().kmb(refIndex);
                        if (bookIndex != m_book.rgu())
                            return true;
                        sheetIndex = m_book.rgr().kma(refIndex);
                        // With a sheet index outside the book the cell cannot be tested. The
                        // formula still counts as visible if constants are cached; otherwise the
                        // walk moves on to the next token.
                        if (sheetIndex >= 0 && sheetIndex < m_book.Count)
                        {
                            // The row is an unsigned 2-byte value and the column a single byte, so
                            // this layout cannot hold a column above 255.
                            int row = BitConverter.ToUInt16(m_data, index + 3);
                            byte column = m_data[index + 5];
                            sheet = m_book.rgm(sheetIndex).Context();
                            if (sheet.GetRowHeight(row) != 0d && sheet.GetColumnWidthChars(column) != 0d)
                                return true;
                            index += 7;
                        }
                        else
                        {
                            index += 7;
                            if (m_values != null && m_values.Count > 0)
                                return true;
                        }
                        break;
                    case 59:
                    case 91:
                    case 123:
                        refIndex = BitConverter.ToUInt16(m_data, index + 1);
                        bookIndex = m_book.rgr().kmb(refIndex);
                        if (bookIndex != m_book.rgu())
                            return true;
                        sheetIndex = m_book.rgr().kma(refIndex);
                        if (sheetIndex >= 0 && sheetIndex < m_book.Count)
                        {
                            int firstRow = BitConverter.ToUInt16(m_data, index + 3);
                            int lastRow = BitConverter.ToUInt16(m_data, index + 5);
                            byte firstColumn = m_data[index + 7];
                            byte lastColumn = m_data[index + 9];
                            if (firstRow > lastRow)
                            {
                                int temp = firstRow;
                                firstRow = lastRow;
                                lastRow = temp;
                            }
                            if (firstColumn > lastColumn)
                            {
                                byte temp = firstColumn;
                                firstColumn = lastColumn;
                                lastColumn = temp;
                            }
                            sheet = m_book.rgm(sheetIndex).Context();
                            // Same scan as the name case: a multi-row area checks the first
                            // column's width and then each row's height, and a single-row area
                            // checks the row's height and then each column's width. A 2-D area is
                            // judged by its first column alone.
                            if (firstRow != lastRow)
                            {
                                if (sheet.GetColumnWidthChars(firstColumn) != 0d)
                                {
                                    for (; firstRow <= lastRow; firstRow++)
                                    {
                                        if (sheet.GetRowHeight(firstRow) != 0d)
                                            return true;
                                    }
                                }
                            }
                            else if (sheet.GetRowHeight(firstRow) != 0d)
                            {
                                for (; firstColumn <= lastColumn; firstColumn++)
                                {
                                    if (sheet.GetColumnWidthChars(firstColumn) != 0d)
                                        return true;
                                }
                            }
                            index += 11;
                        }
                        else
                        {
                            index += 11;
                            if (m_values != null && m_values.Count > 0)
                                return true;
                        }
                        break;
                    // An error reference leaves no cell to test, so the answer depends only on
                    // whether constants are cached.
                    case 60:
                    case 61:
                    case 92:
                    case 93:
                    case 124:
                    case 125:
                        if (m_values == null)
                            return false;
                        return m_values.Count > 0;
                    default:
                        index++;
                        break;
                }
            }
            // No token led to a visible cell.
            return false;
        }
    }

    public ArrayList ArrayValues
    {
        // Returns and replaces the constant list itself; setting it does not change ValueKind.
        get { return m_values; }
        set { m_values = value; }
    }

    /// <summary>
    /// Gets or sets the parsed formula data.
    /// </summary>
    public byte[] Tokens
    {
        // The array is returned and stored as is, without a copy, so callers share it with this
        // instance.
        get { return m_data; }
        set { m_data = value; }
    }

    /// <summary>
    /// Gets a value indicating whether the first token is an error reference.
    /// </summary>
    public bool HasErrorReference
    {
        // Only the first token at offset 2 is examined, so error tokens later in a union are not
        // reported here, although IsValidReference and ReadValues react to them.
        get
        {
            if (m_data == null)
                return false;
            int index = 2;
            byte token = m_data[index];
            switch (token)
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
            }
            return false;
        }
    }

    /// <summary>
    /// Gets the printable text of the formula.
    /// </summary>
    public string FormulaText
    {
        get
        {
            // Constant kinds are joined from m_values. Reference kinds are rendered from the whole
            // token array by rfp().EncodeSegment with arguments -1, -1, 0, 0 and false, and for a
            // union the first character of that text is dropped. Kind None gives an empty string.
            switch (m_nameType)
            {
                case ValueKind4.Array:
                case ValueKind4.TextArray:
                    return FormulaHelpers2.JoinValues(m_values);
                case ValueKind4.Cell:
                case ValueKind4.Area:
                case ValueKind4.Name:
                    return m_book.rfp().EncodeSegment(-1, -1, m_data, 0, 0, false);
                case ValueKind4.Union:
                    string text = m_book.rfp().EncodeSegment(-1, -1, m_data, 0, 0, false);
                    return text.Substring(1, text.Length - 1);
            }
            return "";
        }
    }

    public int ReferencedRow
    {
        // Resolves the reference index of the first token (offset 3) through rgr().kma, the call
        // other readers use to obtain a sheet index; with no tokens it returns SheetIndex.
        get
        {
            if (m_data == null)
                return SheetIndex;
            int index = 2;
            int refIndex = BitConverter.ToUInt16(m_data, index + 1);
            return m_book.rgr().kma(refIndex);
        }
    }

    /// <summary>
    /// Gets the number of values the formula refers to.
    /// </summary>
    public int CellCount
    {
        // If constants exist and the tokens fail IsValidReference, the constant count is returned
        // in place of anything the tokens describe.
        get
        {
            if (m_values != null && !IsValidReference)
                return m_values.Count;

            switch (m_nameType)
            {
                case ValueKind4.None:
                    return 0;
                case ValueKind4.Array:
                case ValueKind4.TextArray:
                    if (m_values == null)
                        return 0;
                    return m_values.Count;
                case ValueKind4.Cell:
                    return 1;
                case ValueKind4.Area:
                    {
                        // For an area, FirstColumn reads the last-row field and FirstRow the
                        // first-row field, so count is the number of rows. For a single row,
                        // LastRangeFlags minus StartColumn plus one gives the number of columns:
                        // rows 3..7 give 5, and row 3 with columns 2..4 gives 4 - 2 + 1 = 3.
                        int count = FirstColumn - FirstRow + 1;
                        if (count != 1)
                            return count;
                        return LastRangeFlags - StartColumn + 1;
                    }
                case ValueKind4.Name:
                    {
                        // A name is counted along one dimension of its range: the height when the
                        // range is one wide, otherwise the width; a missing range gives 0.
                        CellRange6 range = GetReferencedRange;
                        if (range == null)
                            return 0;
                        if (range.Width() == 1)
                            return range.Height();
                        return range.Width();
                    }
                case ValueKind4.Union:
                    {
                        // A union is counted token by token: a cell adds 1, an area adds its row
                        // count when it spans several rows and otherwise its column count, and
                        // error tokens are skipped by their lengths. A cell plus an area of rows
                        // 1..4 gives 5.
                        if (m_data == null)
                            return 0;
                        int count = 0;
                        int index = 2;
                        while (index < m_data.Length)
                        {
                            byte token = m_data[index];
                            switch (token)
                            {
                                case 41:
                                case 73:
                                case 105:
                                    index += 3;
                                    break;
                                case 58:
                                case 90:
                                case 122:
                                    count++;
                                    index += 7;
                                    break;
                                case 59:
                                case 91:
                                case 123:
                                    {
                                        int firstRow = BitConverter.ToUInt16(m_data, index + 3);
                                        int lastRow = BitConverter.ToUInt16(m_data, index + 5);
                                        byte firstColumn = m_data[index + 7];
                                        byte lastColumn = m_data[index + 9];
                                        if (firstRow > lastRow)
                                        {
                                            int temp = firstRow;
                                            firstRow = lastRow;
                                            lastRow = temp;
                                        }
                                        if (firstColumn > lastColumn)
                                        {
                                            byte temp = firstColumn;
                                            firstColumn = lastColumn;
                                            lastColumn = temp;
                                        }
                                        if (firstRow != lastRow)
                                            count += lastRow - firstRow + 1;
                                        else
                                            count += lastColumn - firstColumn + 1;
                                        index += 11;
                                        break;
                                    }
                                case 60:
                                case 92:
                                case 124:
                                    index += 7;
                                    break;
                                case 61:
                                case 93:
                                case 125:
                                    index += 11;
                                    break;
                                default:
                                    index++;
                                    break;
                            }
                        }
                        return count;
                    }
            }
            // Kinds not handled above end here with an InvalidFormula exception.
            throw new CriteriaException(StatusCode.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }
    }

    public bool IsSingleCellRange
    {
        get
        {
            // Applies only to the 13-byte single-area layout. It compares the first-row field at
            // offset 5 with the last-row field at offset 7 and returns true when they differ.
            if (m_data == null || m_data.Length != 13)
                return false;
            int index = 2;
            return !(BitConverter.ToUInt16(m_data, index + 3) == BitConverter.ToUInt16(m_data, index + 5));
        }
    }

    /// <summary>
    /// Gets the cell range of the referenced name.
    /// </summary>
    public CellRange6 GetReferencedRange
    {
        get
        {
            // Only the Name kind has a referenced range. The first token is read either as a
            // 5-byte form with a one-based name index at +1, or as a form with a reference index
            // at +1 and a one-based name index at +3. In the second form the name is fetched only
            // when rgr().klz with the book does not return -1.
            if (m_nameType != ValueKind4.Name)
                return null;

            CellRecord record = null;
            int index = 2;
            byte token = m_data[index];
            switch (token)
            {
                case 35:
                case 67:
                case 99:
                    record = m_book.rft().ouq(BitConverter.ToInt16(m_data, index + 1) - 1);
                    break;
                case 57:
                case 89:
                case 105:
                    {
                        int refIndex = BitConverter.ToInt16(m_data, index + 1);
                        int sheetIndex = m_book.rgr().klz(m_book, refIndex);
                        if (sheetIndex != -1)
                            record = m_book.rft().ouq(BitConverter.ToInt16(m_data, index + 3) - 1);
                        break;
                    }
            }
            if (record != null)
                return record.GetRange();
            return null;
        }
    }

    public int FirstRow
    {
        get
        {
            // Reads the 2-byte field at offset 5 whatever the kind: the row of a cell token or the
            // first row of an area; 0 with no tokens.
            if (m_data != null)
            {
                int index = 2;
                return BitConverter.ToUInt16(m_data, index + 3);
            }
            return 0;
        }
    }

    public int StartColumn
    {
        get
        {
            if (m_data == null)
                return 0;
            int index = 2;
            // Column byte of a cell (offset 7) or first column of an area (offset 9); 0 for every
            // other kind.
            switch (m_nameType)
            {
                case ValueKind4.Cell:
                    return m_data[index + 5] & 255;
                case ValueKind4.Area:
                    return m_data[index + 7] & 255;
            }
            return 0;
        }
    }

    public int FirstColumn
    {
        get
        {
            if (m_data == null)
                return 0;
            int index = 2;
            // Reads the row field of a cell (offset 5) or the last-row field of an area (offset
            // 7); CellCount subtracts FirstRow from it to count rows.
            switch (m_nameType)
            {
                case ValueKind4.Cell:
                    return BitConverter.ToUInt16(m_data, index + 3);
                case ValueKind4.Area:
                    return BitConverter.ToUInt16(m_data, index + 5);
            }
            return 0;
        }
    }

    public int LastRangeFlags
    {
        get
        {
            if (m_data == null)
                return 0;
            int index = 2;
            // Column byte of a cell (offset 7), the same byte StartColumn reads, or the last
            // column of an area (offset 11); CellCount subtracts StartColumn from it to count
            // columns.
            switch (m_nameType)
            {
                case ValueKind4.Cell:
                    return m_data[index + 5] & 255;
                case ValueKind4.Area:
                    return m_data[index + 9] & 255;
            }
            return 0;
        }
    }

    /// <summary>
    /// Gets or sets the kind of the parsed formula.
    /// </summary>
    public ValueKind4 ValueKind
    {
        get { return m_nameType; }
        set { m_nameType = value; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ParsedFormula"/> class.
    /// </summary>
    internal ParsedFormula(WorkbookContext book, Worksheet2 sheet, string formula)
    {
        // Book and sheet are stored first because ParseValues resolves sheets, names and reference
        // indexes through them. Parsing may throw CriteriaException on malformed text, and it sets
        // m_data and the kind as side effects.
        m_book = book;
        m_sheet = sheet;
        // ParseValues already assigns m_values; this stores the same result, which is null for
        // every reference form.
        m_values = ParseValues(formula);
    }

    internal ParsedFormula(WorkbookContext book, Worksheet2 sheet)
    {
        // Tokens, constants and kind stay unset here, for RemapTokens or the property setters to
        // fill.
        m_book = book;
        m_sheet = sheet;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the values of the formula split into rows or columns.
    /// </summary>
    public ArrayList BuildValueList(bool byColumns, bool useValues, ref int count)
    {
        // When cached constants are wanted and some exist, FormulaHelpers2.SplitIntoGroups splits
        // them and sets count. Otherwise count starts at 1, and only a lone 13-byte area token
        // gets the grouping below; every other formula is read flat through ReadValues.
        if (useValues && m_values != null && m_values.Count > 0)
            return FormulaHelpers2.SplitIntoGroups(m_values, byColumns, useValues, ref count);

        count = 1;
        bool hasError = false;
        int bookIndex = 0;
        int index = 2;
        if (m_data != null && m_data.Length == 13)
        {
            byte token = m_data[index];
            if (token == 59 || token == 91 || token == 123)
            {
                int refIndex = BitConverter.ToUInt16(m_data, index + 1);
                bookIndex = m_book.rgr().kmb(refIndex);
                int sheetIndex = m_book.rgr().kma(refIndex);
                int firstRow = BitConverter.ToUInt16(m_data, index + 3);
                int lastRow = BitConverter.ToUInt16(m_data, index + 5);
                byte firstColumn = m_data[index + 7];
                byte lastColumn = m_data[index + 9];
                if (firstRow > lastRow)
                {
                    int temp = firstRow;
                    firstRow = lastRow;
                    lastRow = temp;
                }
                if (firstColumn > lastColumn)
                {
                    byte temp = firstColumn;
                    firstColumn = lastColumn;
                    lastColumn = temp;
                }

                // A reference into another book takes the cached constants when there are any,
                // wrapped one by one; otherwise its values come from the link data through
                // AddExternalValues.
                if (bookIndex != m_book.rgu())
                {
                    if (m_values != null && m_values.Count != 0)
                    {
                        ArrayList result = new ArrayList();
                        foreach (object value in m_values)
                            result.Add(new CellValue2(value, 0, null));
                        return result;
                    }
                    ArrayList external = new ArrayList();
                    AddExternalValues(external, false, firstRow, (int)firstColumn, lastRow, (int)lastColumn, bookIndex, sheetIndex, ref hasError);
                    return external;
                }

                // A sheet index outside the book yields the cached constants, or null when there
                // are none.
                if (sheetIndex < 0 || sheetIndex >= m_book.Count)
                {
                    if (m_values == null || m_values.Count == 0)
                        return null;
                    ArrayList result = new ArrayList();
                    foreach (object value in m_values)
                        result.Add(new CellValue2(value, 0, null));
                    return result;
                }

                // Only a true 2-D area is grouped; an area that is a single row or column falls
                // through to ReadValues.
                if (firstColumn != lastColumn && firstRow != lastRow)
                {
                    ArrayList groups = new ArrayList();
                    Allocator sheet = m_book.rgm(sheetIndex).Context();
                    // lastRow is capped at sheet.GetOffset(0), the same bound ReadValues holds as
                    // lastUsedRow.
                    if (lastRow > sheet.GetOffset(0))
                        lastRow = sheet.GetOffset(0);

                    bool hasValues = false;
                    CellValue2 cellValue = null;
                    bool[] filled = null;
                    // Grouping by rows makes one list per row and fills the lists column by
                    // column, so each row list ends up in column order. For rows 2..4 and columns
                    // 1..3, count is 3 and each list receives 3 values; filled marks the rows that
                    // hold a non-blank cell.
                    if (!byColumns)
                    {
                        count = lastRow - firstRow + 1;
                        filled = new bool[count];
                        for (int i = 0; i < count; i++)
                            groups.Add(new ArrayList());
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            for (int i = 0; i < count; i++)
                            {
                                cellValue = ReadCell((ArrayList)groups[i], sheet, firstRow + i, column, false);
                                if (!cellValue.IsNull)
                                {
                                    filled[i] = true;
                                    hasValues = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Grouping by columns mirrors this: one list per column, filled row by
                        // row.
                        count = lastColumn - firstColumn + 1;
                        filled = new bool[count];
                        for (int i = 0; i < count; i++)
                            groups.Add(new ArrayList());
                        for (int row = firstRow; row <= lastRow; row++)
                        {
                            for (int i = 0; i < count; i++)
                            {
                                cellValue = ReadCell((ArrayList)groups[i], sheet, row, firstColumn + i, false);
                                if (!cellValue.IsNull)
                                {
                                    filled[i] = true;
                                    hasValues = true;
                                }
                            }
                        }
                    }

                    // With no non-blank cell anywhere, only the first group is returned and count
                    // becomes 1.
                    if (!hasValues)
                    {
                        count = 1;
                        return (ArrayList)groups[0];
                    }

                    // Drops empty groups in place. position indexes the shrinking list while i
                    // walks the original flags: with filled [true, false, true] the middle group
                    // is removed at position 1 and count falls from 3 to 2.
                    int position = 0;
                    for (int i = 0; i < filled.Length; i++)
                    {
                        if (filled[i])
                        {
                            position++;
                        }
                        else
                        {
                            groups.RemoveAt(position);
                            count--;
                        }
                    }

                    // One remaining group is returned as its flat list with count 1; otherwise the
                    // list of groups is returned.
                    if (groups.Count != 1)
                        return groups;
                    count = 1;
                    return (ArrayList)groups[0];
                }
            }
        }
        return ReadValues(false, useValues, ref hasError);
    }

    private void AddExternalValues(ArrayList values, bool asNumbers, int firstRow, int firstColumn, int lastRow, int lastColumn, int bookIndex, int sheetIndex, ref bool hasError)
    {
        // Appends values for a rectangle of an external book. When the link's sub addresses cover
        // the sheet index and its detail has records, RangeEvaluator.BuildObjectGrid supplies a
        // grid that is appended row by row.
        Hyperlink3 link = m_book.rgg().ahio(bookIndex);
        if (sheetIndex >= 0 && link.SubAddresses() != null && sheetIndex <= link.SubAddresses().Length)
        {
            SortedRecordList2 records = link.GetDetail(sheetIndex);
            bool hasRecords;
            if (records == null)
                hasRecords = false;
            else
                hasRecords = records.HasRecords;

            if (hasRecords)
            {
                object[][] grid = RangeEvaluator.BuildObjectGrid(records, firstRow, firstColumn, lastRow, lastColumn);
                for (int i = 0; i < grid.Length; i++)
                {
                    for (int j = 0; j < grid[i].Length; j++)
                    {
                        // In text mode each cell becomes its ToString text, or null when empty. In
                        // number mode a double is kept, and any other value, including null,
                        // becomes 0.
                        if (grid[i][j] != null)
                        {
                            if (!asNumbers)
                                values.Add(new CellValue2((object)grid[i][j].ToString(), 0, (string)null));
                            else if (!(grid[i][j] is double))
                                values.Add(new CellValue2((object)0d, 0, (string)null));
                            else
                                values.Add(new CellValue2(grid[i][j], 0, null));
                        }
                        else if (!asNumbers)
                        {
                            values.Add(new CellValue2((object)null, 0, (string)null));
                        }
                        else
                        {
                            values.Add(new CellValue2((object)0d, 0, (string)null));
                        }
                    }
                }
                return;
            }

            // No records: the cached constants are used; without constants the call only sets
            // hasError and appends nothing.
            if (m_values == null || m_values.Count <= 0)
            {
                hasError = true;
                return;
            }
            FormulaHelpers2.FillCellValues(m_values, values, asNumbers);
            return;
        }

        // The link offers no usable sheet: the cached constants are used, or else one blank value
        // in text mode or one 0 in number mode.
        if (m_values != null && m_values.Count > 0)
        {
            FormulaHelpers2.FillCellValues(m_values, values, asNumbers);
            return;
        }
        if (!asNumbers)
            values.Add(new CellValue2((object)null, 0, (string)null));
        else
            values.Add(new CellValue2((object)0d, 0, (string)null));
    }

    /// <summary>
    /// Gets the text of the first value.
    /// </summary>
    public string FirstValueText()
    {
        // Values are read in text mode without preferring constants. An empty string is returned
        // when the read reports an error or yields nothing, otherwise the text of the first value.
        bool hasError = false;
        ArrayList values = ReadValues(false, false, ref hasError);
        if (hasError)
            return "";
        if (values == null || values.Count == 0)
            return "";
        CellValue2 value = (CellValue2)values[0];
        return value.GetText();
    }

    /// <summary>
    /// Gets the list of values the formula refers to.
    /// </summary>
    public ArrayList ReadValues(bool asNumbers, bool useValues, ref bool hasError)
    {
        // Collects CellValue2 entries for the tokens in order. Constants replace the tokens when
        // useValues is set or the kind is a constant array and constants exist; null comes back
        // when neither constants nor tokens are available.
        hasError = false;
        ArrayList values = new ArrayList();
        if (useValues && m_values != null && m_values.Count != 0)
        {
            FormulaHelpers2.FillCellValues(m_values, values, asNumbers);
            return values;
        }
        if (m_nameType == ValueKind4.Array || m_nameType == ValueKind4.TextArray)
        {
            if (m_values != null)
            {
                FormulaHelpers2.FillCellValues(m_values, values, asNumbers);
                return values;
            }
        }
        if (m_data == null)
            return null;

        // hasError was reset at entry and is set by unresolvable sheets and error tokens; the walk
        // continues past them so later tokens still add values.
        int index = 2;
        int refIndex = 0;
        int bookIndex = 0;
        int sheetIndex = 0;
        Allocator sheet = null;
        while (index < m_data.Length)
        {
            byte token = m_data[index];
            switch (token)
            {
                case 41:
                case 73:
                case 105:
                    index += 3;
                    break;
                case 57:
                case 89:
                case 121:
                    {
                        // Name token: the record is fetched by the one-based index at +3. A record
                        // without a range is evaluated through StorageProxy2: an array result is
                        // flattened row by row, and a CellAnchor result becomes a range on the
                        // anchored sheet.
                        refIndex = BitConverter.ToInt16(m_data, index + 1);
                        sheetIndex = m_book.rgr().klz(m_book, refIndex);
                        CellRecord record = m_book.rft().ouq(BitConverter.ToInt16(m_data, index + 3) - 1);
                        if (record == null)
                        {
                            index += 7;
                            break;
                        }
                        CellRange6 range = record.GetRange();
                        if (range == null)
                        {
                            StorageProxy2 storage = new StorageProxy2(m_book.rgl());
                            DocumentNode node = m_book.rhn().kkk(record, null);
                            object entry = storage.ReadEntry(node, null);
                            if (entry is Array)
                            {
                                Array rows = (Array)entry;
                                for (int i = 0; i < rows.Length; i++)
                                {
                                    Array row = (Array)rows.GetValue(i);
                                    if (row == null)
                                        continue;
                                    for (int j = 0; j < row.Length; j++)
                                        values.Add(new CellValue2(row.GetValue(j), 0, null));
                                }
                                index += 7;
                                break;
                            }
                            if (entry is CellAnchor)
                            {
                                CellAnchor anchor = (CellAnchor)entry;
                                sheetIndex = anchor.SheetIndex;
                                if (sheetIndex >= 0 && sheetIndex < m_book.Count)
                                {
                                    // The third and fourth arguments are counts, LastX - FirstX +
                                    // 1 and LastY - FirstY + 1, so X 2..4 and Y 1..1 give 3 and 1.
                                    range = new CellRange6(anchor.Range.FirstX, anchor.Range.FirstY,
                                        anchor.Range.LastX - anchor.Range.FirstX + 1, anchor.Range.LastY - anchor.Range.FirstY + 1,
                                        m_book.rgm(anchor.SheetIndex).Context());
                                }
                            }
                        }

                        // Still no range: cached constants end the whole read at once, skipping
                        // any later tokens. Otherwise a sheet index beyond m_book.Count records an
                        // error with a 0 placeholder.
                        if (range == null)
                        {
                            if (m_values != null)
                            {
                                foreach (object value in m_values)
                                    values.Add(new CellValue2(value, 0, null));
                                return values;
                            }
                            if (sheetIndex > m_book.Count)
                            {
                                hasError = true;
                                values.Add(new CellValue2((object)0d, 0, (string)null));
                            }
                            index += 7;
                            break;
                        }

                        sheet = range.SheetData().Context();
                        RangeBounds bounds = range.Bounds;
                        int firstX = bounds.FirstX;
                        int firstY = bounds.FirstY;
                        int lastX = bounds.LastX;
                        int lastY = bounds.LastY;
                        if (firstX > lastX)
                        {
                            int temp = firstX;
                            firstX = lastX;
                            lastX = temp;
                        }
                        if (firstY > lastY)
                        {
                            int temp = firstY;
                            firstY = lastY;
                            lastY = temp;
                        }
                        // The range is read along X at the first Y when it spans several X values,
                        // else along Y, with X passed as the row; a 2-D range therefore yields
                        // only its first edge.
                        if (firstX != lastX)
                        {
                            for (; firstX <= lastX; firstX++)
                                ReadCell(values, sheet, firstX, firstY, asNumbers);
                        }
                        else
                        {
                            for (; firstY <= lastY; firstY++)
                                ReadCell(values, sheet, firstX, firstY, asNumbers);
                        }
                        index += 7;
                        break;
                    }
                case 58:
                case 90:
                case 122:
                    {
                        refIndex = BitConverter.ToUInt16(m_data, index + 1);
                        bookIndex = m_book.rgr().kmb(refIndex);
                        sheetIndex = m_book.rgr().kma(refIndex);
                        int row = BitConverter.ToUInt16(m_data, index + 3);
                        byte column = m_data[index + 5];
                        // A cell in this book is read directly when its sheet index is valid; an
                        // invalid sheet adds a 0 placeholder and sets hasError. A cell in another
                        // book goes to AddExternalValues as a one-cell rectangle.
                        if (bookIndex == m_book.rgu())
                        {
                            if (sheetIndex >= 0 && sheetIndex < m_book.Count)
                            {
                                sheet = m_book.rgm(sheetIndex).Context();
                                ReadCell(values, sheet, row, column, asNumbers);
                            }
                            else
                            {
                                hasError = true;
                                values.Add(new CellValue2((object)0d, 0, (string)null));
                            }
                        }
                        else
                        {
                            AddExternalValues(values, asNumbers, row, (int)column, row, (int)column, bookIndex, sheetIndex, ref hasError);
                        }
                        index += 7;
                        break;
                    }
                case 59:
                case 91:
                case 123:
                    {
                        refIndex = BitConverter.ToUInt16(m_data, index + 1);
                        bookIndex = m_book.rgr().kmb(refIndex);
                        sheetIndex = m_book.rgr().kma(refIndex);
                        int firstRow = BitConverter.ToUInt16(m_data, index + 3);
                        int lastRow = BitConverter.ToUInt16(m_data, index + 5);
                        byte firstColumn = m_data[index + 7];
                        byte lastColumn = m_data[index + 9];
                        if (firstRow > lastRow)
                        {
                            int temp = firstRow;
                            firstRow = lastRow;
                            lastRow = temp;
                        }
                        if (firstColumn > lastColumn)
                        {
                            byte temp = firstColumn;
                            firstColumn = lastColumn;
                            lastColumn = temp;
                        }
                        if (bookIndex == m_book.rgu())
                        {
                            if (sheetIndex >= 0 && sheetIndex < m_book.Count)
                            {
                                sheet = m_book.rgm(sheetIndex).Context();
                                // A multi-row area is read down its first column only. Rows beyond
                                // sheet.GetOffset(0) are not fetched; each gets a blank
                                // placeholder carrying visibility and, when FindCell finds one,
                                // format data. A single-row area is read across all its columns.
                                if (firstRow != lastRow)
                                {
                                    int lastUsedRow = sheet.GetOffset(0);
                                    for (; firstRow <= lastRow; firstRow++)
                                    {
                                        if (firstRow <= lastUsedRow)
                                        {
                                            ReadCell(values, sheet, firstRow, firstColumn, asNumbers);
                                            continue;
                                        }
                                        CellFormat7 format = null;
                                        CellValue2 value = new CellValue2();
                                        values.Add(value);
                                        if (sheet.GetRowHeight(firstRow) == 0d || sheet.GetColumnWidthChars(firstColumn) == 0d)
                                            value.IsVisible = false;
                                        value.IsNull = true;
                                        value.ValueKind = ValueKind8.Blank;
                                        format = FormulaHelpers2.FindCell(sheet, firstRow, firstColumn);
                                        if (!asNumbers)
                                            value.Value = "";
                                        else
                                            value.Value = 0d;
                                        if (format != null)
                                        {
                                            value.Position = format.OutlineLevel();
                                            value.Text = format.Name();
                                            value.HasError = format.IsAutoWrap();
                                        }
                                    }
                                }
                                else
                                {
                                    for (; firstColumn <= lastColumn; firstColumn++)
                                        ReadCell(values, sheet, firstRow, firstColumn, asNumbers);
                                }
                            }
                            else
                            {
                                hasError = true;
                                values.Add(new CellValue2((object)0d, 0, (string)null));
                            }
                        }
                        else
                        {
                            AddExternalValues(values, asNumbers, firstRow, (int)firstColumn, lastRow, (int)lastColumn, bookIndex, sheetIndex, ref hasError);
                        }
                        index += 11;
                        break;
                    }
                // Error tokens add no value but mark the read as failed.
                case 60:
                case 92:
                case 124:
                    hasError = true;
                    index += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    hasError = true;
                    index += 11;
                    break;
                default:
                    index++;
                    break;
            }
        }

        // On error, any cached constants replace everything collected. Without constants the
        // partial list is returned, with hasError still set for the caller.
        if (!hasError)
            return values;
        if (m_values == null)
            return values;
        values = new ArrayList();
        FormulaHelpers2.FillCellValues(m_values, values, asNumbers);
        return values;
    }

    /// <summary>
    /// Reads one cell of the sheet and adds its value to the list.
    /// </summary>
    public CellValue2 ReadCell(ArrayList values, Allocator sheet, int row, int column, bool asNumbers)
    {
        // Builds one CellValue2 for the cell at row and column, appends it to values and also
        // returns it so callers can test IsNull. The value is marked invisible when the row height
        // or column width is zero.
        CellFormat7 format = null;
        Cell cell = null;
        CellValue2 value = new CellValue2();
        if (sheet.GetRowHeight(row) == 0d || sheet.GetColumnWidthChars(column) == 0d)
            value.IsVisible = false;

        // A null cell from GetCellOrCreate is handled below as a blank whose format is looked up
        // through FormulaHelpers2.FindCell.
        cell = sheet.GetCellOrCreate(row, column);
        if (cell != null)
        {
            value.IsNull = false;
            value.ValueKind = cell.ValueKind();
            ValueKind8 kind = cell.ValueKind();
            // A blank cell keeps IsNull true and gets an empty string or 0 depending on asNumbers;
            // other kinds take their value from GetCellValue.
            if (kind != ValueKind8.Blank)
            {
                value.Value = GetCellValue(cell);
            }
            else
            {
                value.IsNull = true;
                if (!asNumbers)
                    value.Value = "";
                else
                    value.Value = 0d;
            }

            // Format data is read only when the cell reports IsValidState; Text, Position and
            // HasError then come from the format's Name, OutlineLevel and IsAutoWrap.
            if (cell.IsValidState())
                format = cell.GetRecord2();
            if (format == null)
            {
                value.Text = "";
                value.Position = 0;
            }
            else
            {
                value.Text = format.Name();
                value.Position = format.OutlineLevel();
                value.HasError = format.IsAutoWrap();
            }
        }
        else
        {
            value.IsNull = true;
            value.ValueKind = ValueKind8.Blank;
            format = FormulaHelpers2.FindCell(sheet, row, column);
            if (!asNumbers)
                value.Value = "";
            else
                value.Value = 0d;
            if (format != null)
            {
                value.Position = format.OutlineLevel();
                value.Text = format.Name();
                value.HasError = format.IsAutoWrap();
            }
        }
        values.Add(value);
        return value;
    }

    private double GetNumericValue(Cell cell)
    {
        // Booleans become 1 or 0, numbers and date-times are returned as stored, and every other
        // kind gives 0; any exception while reading also gives 0.
        double result = 0d;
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
                    result = 0d;
                    break;
            }
        }
        catch
        {
            result = 0d;
        }
        return result;
    }

    private object GetCellValue(Cell cell)
    {
        // Booleans keep their computed object, numbers and date-times become doubles, and text,
        // blank, error and rich-text kinds give DisplayText. Other kinds and exceptions give a
        // boxed int 0, not a double.
        object result = null;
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

    public void GetPosition(out int bookIndex, out int sheetIndex)
    {
        // Without tokens, the current book from rgu() and SheetIndex are reported; otherwise both
        // come from the reference index of the first token at offset 3, through kma and kmb.
        if (m_data == null)
        {
            bookIndex = m_book.rgu();
            sheetIndex = SheetIndex;
            return;
        }
        int index = 2;
        int refIndex = BitConverter.ToUInt16(m_data, index + 1);
        sheetIndex = m_book.rgr().kma(refIndex);
        bookIndex = m_book.rgr().kmb(refIndex);
    }

    private void ParseArray(string[] items)
    {
        // Turns a list of reference texts into one union token array. Parentheses around the whole
        // list are removed from the first and last item, the items are trimmed, and a leading '='
        // is dropped from the first.
        if (items[0][0] == '(')
        {
            items[0] = items[0].Substring(1);
            string last = items[items.Length - 1];
            items[items.Length - 1] = last.Substring(0, last.Length - 1);
        }

        m_book.rgu();
        for (int i = 0; i < items.Length; i++)
            items[i] = items[i].Trim();

        if (items.Length > 0 && items[0][0] == '=')
            items[0] = items[0].Substring(1);

        ArrayList parts = new ArrayList(items.Length);
        // Length counts the 3-byte header token, one separator for each item after the first, the
        // closing byte 21, and the parts. Two 9-byte references give 7-byte parts, so length is 3
        // + 1 + 1 + 14 = 19 and the array holds 21 bytes.
        int length = 3 + items.Length - 1 + 1;
        for (int i = 0; i < items.Length; i++)
        {
            string item = items[i];
            byte[] data = ParseReference(item);
            // Each item's array starts with its own 2-byte length, so only the token bytes from
            // offset 2 are kept.
            byte[] part = new byte[data.Length - 2];
            Array.Copy(data, 2, part, 0, part.Length);
            parts.Add(part);
            length += part.Length;
        }

        byte[] tokens = new byte[length + 2];
        // Bytes 0 and 1 of the result hold the length, the prefix that every reader skips.
        Array.Copy(BitConverter.GetBytes((ushort)length), 0, tokens, 0, 2);
        int offset = 2;
        tokens[offset] = 41;
        // The header operand is length - 4, the bytes between the header and the closing byte: 15
        // in the two-item example.
        Array.Copy(BitConverter.GetBytes((ushort)(length - 4)), 0, tokens, offset + 1, 2);
        offset += 3;
        for (int i = 0; i < parts.Count; i++)
        {
            byte[] part = (byte[])parts[i];
            Array.Copy(part, 0, tokens, offset, part.Length);
            offset += part.Length;
            // Separator 16 follows each part from the second on, so it comes after the operands it
            // joins: part, part, 16, part, 16, and so on.
            if (i > 0)
            {
                tokens[offset] = 16;
                offset++;
            }
        }
        // Closing byte; the Union kind makes CellCount and FormulaText treat the tokens as a
        // union.
        tokens[offset++] = 21;
        m_data = tokens;
        m_nameType = ValueKind4.Union;
    }

    internal int ResolveIndex(int sheetIndex)
    {
        // Maps a sheet of the current book to the 2-byte reference index written at offset 3 of
        // cell, area and name tokens.
        return m_book.rgr().kly(m_book.rgu(), sheetIndex);
    }

    internal int FindSheetIndex(string sheetName)
    {
        // The comparison goes through ToUpper, the first match wins, and -1 means no sheet in this
        // book has the name, which ParseReference treats as an external book.
        int result = -1;
        for (int i = 0; i < m_book.Count; i++)
        {
            if (sheetName.ToUpper() == m_book.rgm(i).SheetName().ToUpper())
            {
                result = i;
                break;
            }
        }
        return result;
    }

    private ArrayList ParseValues(string formula)
    {
        // Null or empty text leaves tokens and kind unset and returns null.
        if (formula == null || formula == "")
            return null;
        m_values = ParseConstants(formula);
        return m_values;
    }

    private ArrayList ParseConstants(string formula)
    {
        // A braced list becomes constants: each comma-separated item is parsed as a number, an
        // identifier, or one of two keyword texts mapped to 1 and 0. The first item that fits none
        // of these switches the kind to TextArray and stops the loop.
        if (formula[0] == '{')
        {
            // A missing closing brace or an empty list is rejected.
            if (formula[formula.Length - 1] != '}')
                throw new CriteriaException(StatusCode.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));

            string text = formula.Substring(1, formula.Length - 2).Trim();
            if (text == "")
                throw new CriteriaException(StatusCode.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));

            ArrayList values = new ArrayList();
            string[] items = text.Split(new char[] { ',' });
            m_nameType = ValueKind4.Array;
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = items[i].Trim();
                try
                {
                    if (SpreadsheetUtilities.IsNumericLiteral(items[i]))
                    {
                        double number = EnumTextConverter2.ParseDouble(items[i]);
                        values.Add(number);
                    }
                    else if (CodeConverter.IsValidIdentifier(items[i]))
                    {
                        values.Add(items[i]);
                    }
                    else if (items[i].ToUpper() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
                    {
                        values.Add(1d);
                    }
                    else if (items[i].ToUpper() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
                    {
                        values.Add(0d);
                    }
                    else
                    {
                        m_nameType = ValueKind4.TextArray;
                        break;
                    }
                }
                catch (Exception)
                {
                    // Any exception while an item is parsed, for example from ParseDouble, is
                    // reported as InvalidFormula.
                    throw new CriteriaException(StatusCode.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                }
            }

            // In text mode the values read so far are discarded and every item is kept as text.
            if (m_nameType == ValueKind4.TextArray)
            {
                values.Clear();
                for (int i = 0; i < items.Length; i++)
                {
                    string item = items[i].Trim();
                    // Quotes are removed by dropping the first and last characters, so "ab"
                    // becomes ab, and the inner text is trimmed again.
                    if (item != null && item != "" && item[0] == '"')
                        item = item.Substring(1, item.Length - 2).Trim();
                    values.Add(item);
                }
            }
            return values;
        }

        // Unbraced text containing a comma that SplitQuoted splits into several parts becomes a
        // union through ParseArray, and m_values stays null.
        if (formula.IndexOf(',') != -1)
        {
            string[] parts = FormulaHelpers2.SplitQuoted(formula);
            if (parts.Length > 1)
            {
                ParseArray(parts);
                return null;
            }
        }

        // Otherwise one pair of outer parentheses is removed and the text is parsed as a single
        // reference.
        if (formula[0] == '(' && formula[formula.Length - 1] == ')')
            formula = formula.Substring(1, formula.Length - 2);

        m_data = ParseReference(formula);
        // A bare name without a sheet returns the name's own token bytes without setting the kind,
        // so here the kind comes from the length: 9 bytes make a cell, any other length an area.
        if (m_nameType != ValueKind4.Name && m_data != null)
        {
            if (m_data.Length == 9)
                m_nameType = ValueKind4.Cell;
            else
                m_nameType = ValueKind4.Area;
        }
        return null;
    }

    private byte[] ParseExternalReference(string bookName, string reference)
    {
        // Builds a token for a reference into the book that FormulaHelper.ParseReference finds,
        // which returns the reference index at [0] and the book index at [1]. The text is tried as
        // an area, then as a single cell, and last as a name from the link's entries.
        Regex regex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        int bookIndex = 0;
        int[] location = FormulaHelper.ParseReference(m_book, bookName);
        int refIndex = location[0];
        bookIndex = location[1];
        Match match = regex.Match(reference);
        int row = 0;
        int column = 0;
        byte[] data = null;
        int offset = 0;

        if (match.Success)
        {
            // The area is split at the match: text before it gives the first corner and text after
            // its first character the second. Only the low byte of each column is stored.
            m_nameType = ValueKind4.Area;
            data = new byte[13];
            data[0] = 11;
            offset = 2;
            data[offset] = 59;
            string first = reference.Substring(0, match.Index).Trim();
            TryParseCell(first, true, out row, out column);
            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
            data[offset + 7] = (byte)column;
            string last = reference.Substring(match.Index + 1).Trim();
            TryParseCell(last, true, out row, out column);
            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 5, 2);
            data[offset + 9] = (byte)column;
        }
        else if (TryParseCell(reference, false, out row, out column))
        {
            data = new byte[9];
            data[0] = 7;
            offset = 2;
            data[offset] = 58;
            m_nameType = ValueKind4.Cell;
            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
            data[offset + 5] = (byte)column;
        }
        else
        {
            // Names are matched case-insensitively against the link entries. The match's index
            // plus one is an int, and only the first two of its four bytes are copied to offset 5.
            Hyperlink3 link = m_book.rgg().ahio(bookIndex);
            int nameIndex = -1;
            for (int i = 0; i < link.Entries().Count; i++)
            {
                CellRecord3 entry = (CellRecord3)link.Entries()[i];
                if (entry.Text().ToUpper() == reference.ToUpper())
                {
                    nameIndex = i;
                    break;
                }
            }
            if (nameIndex == -1)
                throw new CriteriaException(StatusCode.UnknownExternalName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));

            data = new byte[9];
            data[0] = 7;
            offset = 2;
            data[offset] = 57;
            Array.Copy(BitConverter.GetBytes((ushort)nameIndex + 1), 0, data, offset + 3, 2);
            m_nameType = ValueKind4.Name;
        }

        // Every branch ends with the reference index at offset 3, so all three token forms share
        // that field.
        Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, data, 3, 2);
        return data;
    }

    private byte[] ParseReference(string reference)
    {
        // The reference is upper-cased, with an optional leading '=' removed.
        if (reference[0] == '=')
            reference = reference.Substring(1).ToUpper();
        else
            reference = reference.ToUpper();

        Regex regex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        Match sheetMatch = regex.Match(reference);
        int sheetIndex = SheetIndex;
        bool hasSheet = false;
        // A sheet prefix found by the first pattern is split off, surrounding quotes are removed
        // and the name is looked up; an unknown sheet hands the remaining text to
        // ParseExternalReference.
        if (sheetMatch.Success)
        {
            hasSheet = true;
            m_nameType = ValueKind4.Cell;
            string sheetName = reference.Substring(0, sheetMatch.Index).Trim();
            // A quoted sheet name loses its quotes and then goes through a Replace with two
            // RecordTableEnumerator.b texts; an empty result throws InvalidSheetName.
            if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
                sheetName = sheetName.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                if (sheetName == null || sheetName == "")
                    throw new CriteriaException(StatusCode.InvalidSheetName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            }
            sheetIndex = FindSheetIndex(sheetName);
            // The text after the sheet separator is what both the local and the external path
            // parse.
            reference = reference.Substring(sheetMatch.Index + 1).Trim();
            if (sheetIndex == -1)
                return ParseExternalReference(sheetName, reference);
        }

        // The remaining text is tried as an area, then as the fixed error keyword (a 9-byte token
        // 60 with no row or column), then as a single cell, and last as a defined name.
        regex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        // The reference index is resolved before branching because every branch except the
        // bare-name one writes it at offset 3.
        int refIndex = ResolveIndex(sheetIndex);
        Match areaMatch = regex.Match(reference);
        int row = 0;
        int column = 0;
        byte[] data = null;
        int offset = 0;

        if (areaMatch.Success)
        {
            m_nameType = ValueKind4.Area;
            data = new byte[13];
            data[0] = 11;
            offset = 2;
            data[offset] = 59;
            string first = reference.Substring(0, areaMatch.Index).Trim();
            TryParseCell(first, true, out row, out column);
            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
            data[offset + 7] = (byte)column;
            string last = reference.Substring(areaMatch.Index + 1).Trim();
            TryParseCell(last, true, out row, out column);
            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 5, 2);
            data[offset + 9] = (byte)column;
        }
        else if (reference.ToUpper() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
        {
            data = new byte[9];
            data[0] = 7;
            offset = 2;
            data[offset] = 60;
        }
        else if (TryParseCell(reference, false, out row, out column))
        {
            data = new byte[9];
            data[0] = 7;
            offset = 2;
            data[offset] = 58;
            m_nameType = ValueKind4.Cell;
            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
            data[offset + 5] = (byte)column;
        }
        else
        {
            // Without a sheet prefix a name is searched first in the scope m_sheet.RowCount()
            // gives, then with -1; with a prefix only that sheet's scope is searched. Unknown
            // names throw InvalidName.
            int nameIndex = -1;
            if (!hasSheet)
            {
                nameIndex = m_book.rft().ouq(reference, m_sheet.RowCount());
                if (nameIndex == -1)
                    nameIndex = m_book.rft().ouq(reference, -1);
            }
            else
            {
                nameIndex = m_book.rft().ouq(reference, sheetIndex);
            }

            if (nameIndex == -1)
                throw new CriteriaException(StatusCode.InvalidName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));

            CellRecord record = m_book.rft().ouq(nameIndex);
            // A bare name is replaced by a copy of its record's own bytes, so later changes to
            // m_data do not alter the record; no reference index is written in that case.
            if (!hasSheet)
            {
                byte[] recordData = record.Data();
                data = recordData;
                if (recordData != null)
                {
                    data = new byte[recordData.Length];
                    Array.Copy(recordData, data, recordData.Length);
                }
                return data;
            }

            // A sheet-qualified name becomes a 9-byte name token with the one-based name index at
            // offset 5.
            data = new byte[9];
            data[0] = 7;
            offset = 2;
            data[offset] = 57;
            Array.Copy(BitConverter.GetBytes((ushort)nameIndex + 1), 0, data, offset + 3, 2);
            m_nameType = ValueKind4.Name;
        }

        Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, data, 3, 2);
        return data;
    }

    private bool TryParseCell(string text, bool allowRelative, out int row, out int column)
    {
        // The four flag outputs of CellFormulaEncoder.TryParseCellReference are discarded; only
        // success, row and column reach the caller.
        bool flag1 = false;
        bool flag2 = false;
        bool flag3 = false;
        bool flag4 = false;
        return CellFormulaEncoder.TryParseCellReference(text, out row, out column, allowRelative, ref flag1, ref flag2, ref flag3, ref flag4);
    }

    /// <summary>
    /// Copies the tokens of another formula and remaps their references.
    /// </summary>
    public void RemapTokens(FormulaBase source, int index, PropertyBag options)
    {
        // Copies kind, constants and tokens from source, first turning a FormulaBuilder into a
        // ParsedFormula with CreateCopy. It then rewrites reference and name indexes in the copy.
        // The constant list and token array are new objects, so later edits here do not reach the
        // source's list or array.
        ParsedFormula formula = null;
        if (!(source is ParsedFormula))
            formula = ((FormulaBuilder)source).CreateCopy();
        else
            formula = (ParsedFormula)source;

        m_nameType = formula.m_nameType;
        if (formula.m_values != null)
        {
            m_values = new ArrayList(formula.m_values.Count);
            for (int i = 0; i < formula.m_values.Count; i++)
                m_values.Add(formula.m_values[i]);
        }

        if (formula.m_data == null)
        {
            m_data = null;
            return;
        }

        int refIndex = 0;
        m_data = new byte[formula.m_data.Length];
        Array.Copy(formula.m_data, 0, m_data, 0, m_data.Length);
        // Detached copies keep the source's indexes unchanged.
        if (options.IsDetached)
            return;

        bool sameBook = (object)formula.m_book == (object)m_book;
        // A move within the same context object keeps its indexes, since sameBook compares the two
        // book references directly.
        if (options.DefaultTarget == CopyFlag.Move && sameBook)
            return;

        // Fallback reference index for cross-book references that cannot be resolved; kly creates
        // it when klz finds none.
        int defaultIndex = m_book.rgr().klz(m_book.rgu(), 65535, 65535);
        if (defaultIndex == -1)
            defaultIndex = m_book.rgr().kly((ushort)m_book.rgu(), (ushort)65535, (ushort)65535);

        byte[] tokens = m_data;
        int position = 2;
        while (position < tokens.Length)
        {
            byte token = tokens[position];
            switch (token)
            {
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 35:
                case 67:
                case 99:
                    {
                        // Name-only token: 5 bytes with a one-based name index at +1, replaced
                        // when options.Registry maps the zero-based index.
                        int nameIndex = BitConverter.ToUInt16(m_data, position + 1) - 1;
                        if (options.Registry[nameIndex] != null)
                        {
                            nameIndex = (int)options.Registry[nameIndex];
                            Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, tokens, position + 1, 2);
                        }
                        position += 5;
                        break;
                    }
                case 57:
                case 89:
                case 121:
                    {
                        // The address is resolved in the source book before the index is remapped,
                        // and the name index at +3 is remapped only when that address belongs to
                        // the source book.
                        refIndex = BitConverter.ToUInt16(m_data, position + 1);
                        CellAddress address = formula.m_book.rgr().klz(refIndex);
                        if (options.Lookup[refIndex] != null)
                        {
                            refIndex = (int)options.Lookup[refIndex];
                            Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, tokens, position + 1, 2);
                        }
                        if (address.ColumnIndex == formula.m_book.rgu())
                        {
                            int nameIndex = BitConverter.ToUInt16(m_data, position + 3) - 1;
                            if (options.Registry[nameIndex] != null)
                            {
                                nameIndex = (int)options.Registry[nameIndex];
                                Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, tokens, position + 3, 2);
                            }
                        }
                        position += 7;
                        break;
                    }
                case 58:
                case 59:
                case 90:
                case 91:
                case 122:
                case 123:
                    // Cell and area references take their mapping from options.Lookup first.
                    // Between different books an unmapped index is resolved through
                    // RangeEvaluator.ResolveCellIndex, with -1 falling back to defaultIndex;
                    // within one book it is left as is.
                    refIndex = BitConverter.ToUInt16(m_data, position + 1);
                    if (options.Lookup[refIndex] != null)
                    {
                        refIndex = (int)options.Lookup[refIndex];
                        Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, tokens, position + 1, 2);
                    }
                    else if (!sameBook)
                    {
                        refIndex = RangeEvaluator.ResolveCellIndex(refIndex, formula.m_book, m_book, options.Lookup, options.Cache);
                        if (refIndex == -1)
                            refIndex = defaultIndex;
                        Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, tokens, position + 1, 2);
                    }
                    // Cell tokens are 7 bytes, area tokens 11.
                    if (token == 58 || token == 90 || token == 122)
                        position += 7;
                    else
                        position += 11;
                    break;
                case 60:
                case 92:
                case 124:
                    // Error tokens get a reference index from the owning sheet's records, so Sheet
                    // must be set before this call.
                    refIndex = Sheet.Records().rgr().klz((ushort)Sheet.Records().rgu(), (ushort)65534, (ushort)65534);
                    Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, tokens, position + 1, 2);
                    position += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    refIndex = Sheet.Records().rgr().klz((ushort)Sheet.Records().rgu(), (ushort)65534, (ushort)65534);
                    Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, tokens, position + 1, 2);
                    position += 11;
                    break;
                default:
                    position++;
                    break;
            }
        }
    }

    /// <summary>
    /// Replaces invalid tokens by constant values and updates the formula kind.
    /// </summary>
    public void NormalizeValueKind()
    {
        // Nothing changes without tokens or when SerializerDispatch.IsValid returns false.
        // Otherwise the tokens are dropped and the formula becomes constants, a single 0 when none
        // are cached.
        if (m_data == null)
            return;
        if (!SerializerDispatch.IsValid(m_data, -1, -1, m_book))
            return;

        m_data = null;
        if (m_values == null)
        {
            m_values = new ArrayList();
            m_values.Add(0d);
            m_nameType = ValueKind4.Array;
            return;
        }

        // Reference kinds become TextArray if any cached value is a string or bool and Array
        // otherwise, with nulls skipped; Array and TextArray keep their kind.
        switch (m_nameType)
        {
            case ValueKind4.None:
            case ValueKind4.Cell:
            case ValueKind4.Area:
            case ValueKind4.Name:
            case ValueKind4.Union:
                foreach (object value in m_values)
                {
                    if (value == null)
                        continue;
                    if (value is string || value is bool)
                    {
                        m_nameType = ValueKind4.TextArray;
                        return;
                    }
                }
                m_nameType = ValueKind4.Array;
                return;
        }
    }

    internal FormulaBuilder Clone()
    {
        // The builder gets the same book and sheet, a fresh argument list holding the cached
        // constants, the tokens encoded by RecordSerializer2.EncodeBlock, and the same kind.
        FormulaBuilder builder = new FormulaBuilder(m_book, m_sheet);
        if (m_values != null)
        {
            builder.WriteArguments(new ArrayList());
            builder.ReadArguments().AddRange(m_values);
        }
        if (m_data != null)
            builder.WriteTokens(RecordSerializer2.EncodeBlock(m_data, -1, 0, 0, false));
        builder.SetOperandKind(m_nameType);
        return builder;
    }

    #endregion
}
