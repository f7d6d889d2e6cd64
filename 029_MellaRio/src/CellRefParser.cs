/// <summary>
/// Parses one cell reference from the span [start, end) of chars into a CellRange3 holding
/// zero-based first and last row and column indexes plus absolute flags, and returns null for
/// malformed or out-of-limit text. ParseReference uses A1 syntax when cell.IsActive is true and
/// R1C1 syntax otherwise. Each Reference method calls its Part method, then resolves a missing
/// axis, marked by -1 in FirstRow or FirstColumn, according to the AccessKind. cell.MaxRows and
/// cell.MaxColumns act as the highest allowed zero-based index, and R1C1 relative offsets are added
/// to cell.Row and cell.Column.
/// </summary>
internal class CellRefParser
{
    public static CellRange3 ParseReference(FormulaEvaluationCell cell, char[] chars, int start, int end, AccessKind kind)
    {
        if (cell.IsActive)
        {
            return ParseA1Reference(cell, chars, start, end, kind);
        }

        return ParseR1C1Reference(cell, chars, start, end, kind);
    }

    public static CellRange3 ParseA1Reference(FormulaEvaluationCell cell, char[] chars, int start, int end, AccessKind kind)
    {
        CellRange3 range = ParseA1Part(cell, chars, start, end);
        if (range == null)
        {
            return null;
        }

        // Column-only text such as "B" comes back with FirstRow -1, and row-only text such as "5"
        // comes back with FirstColumn -1. Entire rejects both in A1 form, First and Last pin the
        // missing axis to index 0 or to the maximum, and any other kind leaves the -1 for the
        // caller.
        if (range.FirstRow() < 0)
        {
            switch (kind)
            {
                case AccessKind.Entire:
                    return null;
                case AccessKind.First:
                    UseFirstRow(range);

                    break;
                case AccessKind.Last:
                    UseLastRow(range, cell);

                    break;
            }
        }
        else if (range.FirstColumn() < 0)
        {
            switch (kind)
            {
                case AccessKind.Entire:
                    return null;
                case AccessKind.First:
                    UseFirstColumn(range);

                    break;
                case AccessKind.Last:
                    UseLastColumn(range, cell);

                    break;
            }
        }

        return range;
    }

    /// <summary>
    /// Pins a missing row axis to row 0 and sets both row flags true, as for an absolute row
    /// reference.
    /// </summary>
    private static void UseFirstRow(CellRange3 range)
    {
        range.FirstRow(0);
        range.IsVisible(true);
        range.LastRow(0);
        range.Selected(true);
    }

    private static void UseFirstColumn(CellRange3 range)
    {
        range.FirstColumn(0);
        range.Enabled(true);
        range.LastColumn(0);
        range.Locked(true);
    }

    /// <summary>
    /// LastRow copies FirstRow after FirstRow is set, so these two calls must stay in this order;
    /// both end at cell.MaxRows.
    /// </summary>
    private static void UseLastRow(CellRange3 range, FormulaEvaluationCell cell)
    {
        range.FirstRow(cell.MaxRows);
        range.IsVisible(true);
        range.LastRow(range.FirstRow());
        range.Selected(true);
    }

    private static void UseLastColumn(CellRange3 range, FormulaEvaluationCell cell)
    {
        range.FirstColumn(cell.MaxColumns);
        range.Enabled(true);
        range.LastColumn(range.FirstColumn());
        range.Locked(true);
    }

    public static CellRange3 ParseA1Part(FormulaEvaluationCell cell, char[] chars, int start, int end)
    {
        // chars[start] is read before any bounds check, so callers must pass start < end.
        bool absoluteColumn = chars[start] == '$';
        if (absoluteColumn)
        {
            start++;
        }

        // A lone "$" with nothing after it fails here.
        if (start >= end)
        {
            return null;
        }

        int column = 0;
        int maxColumn = cell.MaxColumns + 1;
        char c = char.ToUpper(chars[start]);
        // Letters form a base-26 number with A = 1 and no zero digit: "AB" gives 1 * 26 + 2 = 28,
        // later stored as zero-based 27. The limit check inside the loop stops long letter runs
        // before they can overflow.
        while (c >= 'A' && c <= 'Z')
        {
            column = column * 26 + c - 65 + 1;
            if (column > maxColumn)
            {
                return null;
            }

            start++;
            // Text that ends right after the letters is a whole-column reference. FirstRow -1
            // marks the missing row, and the leading "$" alone decides whether the column is
            // absolute.
            if (start >= end)
            {
                CellRange3 columnRange = new CellRange3();
                columnRange.FirstRow(-1);
                columnRange.FirstColumn(column - 1);
                columnRange.Enabled(absoluteColumn);
                columnRange.LastColumn(columnRange.FirstColumn());
                columnRange.Locked(absoluteColumn);

                return columnRange;
            }

            c = char.ToUpper(chars[start]);
        }

        // Converts to zero-based; -1 here means no letters were read, so the text is a row-only
        // reference.
        column--;
        bool absoluteRow;
        if (column >= 0)
        {
            absoluteRow = chars[start] == '$';
            if (absoluteRow)
            {
                start++;
                if (start >= end)
                {
                    return null;
                }
            }
        }
        else
        {
            // With no column letters, a leading "$" belongs to the row, so "$5" is an absolute
            // row.
            absoluteRow = absoluteColumn;
        }

        int row = 0;
        int maxRow = cell.MaxRows + 1;
        c = char.ToUpper(chars[start]);
        // Every remaining character must be a digit, so trailing letters or symbols reject the
        // text. Checking against maxRow after each digit keeps the value from overflowing.
        while (true)
        {
            if (c < '0' || c > '9')
            {
                return null;
            }

            row = row * 10 + c - 48;
            if (row > maxRow)
            {
                return null;
            }

            start++;
            if (start >= end)
            {
                break;
            }

            c = char.ToUpper(chars[start]);
        }

        // Row numbers are one-based, so "A0" is rejected.
        if (row < 1)
        {
            return null;
        }

        // For example, "$B$3" yields column 1 and row 2, both absolute; for row-only text
        // FirstColumn stays -1.
        CellRange3 range = new CellRange3();
        range.FirstColumn(column);
        range.Enabled(absoluteColumn);
        range.FirstRow(row - 1);
        range.IsVisible(absoluteRow);
        range.LastColumn(range.FirstColumn());
        range.Locked(absoluteColumn);
        range.LastRow(range.FirstRow());
        range.Selected(absoluteRow);

        return range;
    }

    public static CellRange3 ParseR1C1Reference(FormulaEvaluationCell cell, char[] chars, int start, int end, AccessKind kind)
    {
        CellRange3 range = ParseR1C1Part(cell, chars, start, end);
        if (range == null)
        {
            return null;
        }

        // Unlike the A1 form, Entire is accepted here and expands the missing axis from 0 through
        // the maximum index.
        if (range.FirstRow() < 0)
        {
            switch (kind)
            {
                case AccessKind.Entire:
                    range.FirstRow(0);
                    range.IsVisible(true);
                    range.LastRow(cell.MaxRows);
                    range.Selected(true);

                    break;
                case AccessKind.First:
                    UseFirstRow(range);

                    break;
                case AccessKind.Last:
                    UseLastRow(range, cell);

                    break;
            }
        }
        else if (range.FirstColumn() < 0)
        {
            switch (kind)
            {
                case AccessKind.Entire:
                    range.FirstColumn(0);
                    range.Enabled(true);
                    range.LastColumn(cell.MaxColumns);
                    range.Locked(true);

                    break;
                case AccessKind.First:
                    UseFirstColumn(range);

                    break;
                case AccessKind.Last:
                    UseLastColumn(range, cell);

                    break;
            }
        }

        return range;
    }

    public static CellRange3 ParseR1C1Part(FormulaEvaluationCell cell, char[] chars, int start, int end)
    {
        int row = -1;
        int column = -1;
        bool absoluteRow = false;
        bool absoluteColumn = false;
        bool hasColumn = false;
        bool hasRow = false;
        // absolute starts true and is cleared by '[' or by a letter with no digits after it.
        // number, negative and noDigits collect the part being read and are reset once the row
        // part is finished.
        bool absolute = true;
        bool negative = false;
        int number = 0;
        bool noDigits = true;

        char rowLetter;
        char columnLetter;
        // The row and column letters are R and C normally, and Z and S when cell.IsCompressed is
        // true.
        if (!cell.IsCompressed)
        {
            rowLetter = 'R';
            columnLetter = 'C';
        }
        else
        {
            rowLetter = 'Z';
            columnLetter = 'S';
        }

        for (int index = start; index < end; index++)
        {
            char c = char.ToUpper(chars[index]);
            switch (c)
            {
                case '-':
                    // The sign only affects relative parts; an absolute number ignores it.
                    negative = true;

                    break;
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    number = number * 10 + c - 48;
                    noDigits = false;

                    break;
                case 'R':
                case 'Z':
                    // Both letter sets reach this case, but only the active row letter is
                    // accepted, and a row letter after the column letter is rejected.
                    if (c != rowLetter)
                    {
                        return null;
                    }

                    if (hasColumn)
                    {
                        return null;
                    }

                    hasRow = true;

                    break;
                case 'C':
                case 'S':
                    if (c != columnLetter)
                    {
                        return null;
                    }

                    // The column letter closes a pending row part. "RC" with no digits means the
                    // current row, "R3" gives absolute row 2, and "R[-2]" with cell.Row 4 gives 4
                    // - 2 = 2.
                    if (hasRow)
                    {
                        if (noDigits)
                        {
                            absolute = false;
                        }

                        absoluteRow = absolute;
                        if (absolute)
                        {
                            row = number - 1;
                        }
                        else
                        {
                            row = cell.Row + (negative ? -number : number);
                        }

                        if (row > cell.MaxRows)
                        {
                            return null;
                        }

                        // Resets the accumulators so the column digits start fresh.
                        absolute = true;
                        number = 0;
                        negative = false;
                        noDigits = true;
                    }

                    hasColumn = true;

                    break;
                // '[' switches the current part to relative mode, and ']' carries no meaning of
                // its own.
                case '[':
                    absolute = false;

                    break;
                case ']':
                    break;
                default:
                    return null;
            }
        }

        // After the loop, the last part is finished: a column if a column letter appeared,
        // otherwise a row. Text with neither letter, such as "5", fails.
        if (noDigits)
        {
            absolute = false;
        }

        if (hasColumn)
        {
            absoluteColumn = absolute;
            if (absolute)
            {
                column = number - 1;
            }
            else
            {
                int currentColumn = cell.Column;
                column = currentColumn + (negative ? -number : number);
            }

            if (column > cell.MaxColumns)
            {
                return null;
            }
        }
        else
        {
            if (!hasRow)
            {
                return null;
            }

            absoluteRow = absolute;
            if (absolute)
            {
                row = number - 1;
            }
            else
            {
                row = cell.Row + (negative ? -number : number);
            }

            if (row > cell.MaxRows)
            {
                return null;
            }
        }

        // Only the axes actually named get their last index and flags; a missing axis keeps -1 in
        // its first index. For example, "C2" yields FirstRow -1 and column 1.
        CellRange3 range = new CellRange3();
        range.FirstRow(row);
        if (hasRow)
        {
            range.IsVisible(absoluteRow);
            range.LastRow(row);
            range.Selected(absoluteRow);
        }

        range.FirstColumn(column);
        if (hasColumn)
        {
            range.Enabled(absoluteColumn);
            range.LastColumn(column);
            range.Locked(absoluteColumn);
        }

        return range;
    }
}
