internal partial class CellReferenceParser2
{
    /// <summary>
    /// Splits a reference such as "$A$1" into a zero-based row and a column from
    /// DateConverter.anfb. The ref flags are only ever set to true, never cleared, so the caller
    /// must reset them first. A whole row or whole column sets its flag and returns
    /// allowWholeRowOrColumn. An empty reference throws at the first index.
    /// </summary>
    internal static bool TryParseCellReference(string reference, out int row, out int column, bool allowWholeRowOrColumn, ref bool rowAbsolute, ref bool columnAbsolute, ref bool isWholeRow, ref bool isWholeColumn)
    {
        string columnText = default;
        string rowText = default;
        int digitIndex;
        row = 0;
        column = 0;
        digitIndex = 0;
        // With a leading '$', a digit right after it means an absolute whole row: "$5" gives row
        // 4.
        if (reference[0] == '$')
        {
            if (char.IsDigit(reference, 1))
            {
                rowAbsolute = true;
                isWholeRow = true;
                row = int.Parse(reference.Substring(1)) - 1;
                return allowWholeRowOrColumn;
            }
            columnAbsolute = true;
            // Index 1 is already known not to be a digit, so the search for the first row digit
            // starts at 2.
            for (int i = 2; i < reference.Length; i++)
            {
                if (char.IsDigit(reference, i))
                {
                    digitIndex = i;
                    break;
                }
            }
            if (digitIndex == 0)
            {
                // With no digits this is a whole column, and "$" plus at most three letters is
                // allowed, so "$ABCD" is rejected.
                if (reference.Length > 4)
                {
                    return false;
                }
                if (reference.Length == 1)
                {
                    return false;
                }
                isWholeColumn = true;
                column = DateConverter.anfb(reference.Substring(1));
                return allowWholeRowOrColumn;
            }
            // A '$' just before the digits marks the row absolute. For "$A$1", digitIndex is 3,
            // the column text is Substring(1, 1) = "A" and row is 0.
            if (reference[digitIndex - 1] != '$')
            {
                columnText = reference.Substring(1, digitIndex - 1);
            }
            else
            {
                columnText = reference.Substring(1, digitIndex - 2);
                rowAbsolute = true;
            }
            row = int.Parse(reference.Substring(digitIndex)) - 1;
            column = DateConverter.anfb(columnText);
            // The reference is rejected when the column value from anfb is above 255.
            return column <= 255;
        }
        // A plain number is a relative whole row, and the whole string is parsed as the row.
        if (char.IsDigit(reference, 0))
        {
            isWholeRow = true;
            row = int.Parse(reference) - 1;
            return allowWholeRowOrColumn;
        }
        for (int i = 1; i < reference.Length; i++)
        {
            if (char.IsDigit(reference, i))
            {
                digitIndex = i;
                break;
            }
        }
        if (digitIndex == 0)
        {
            // A bare column of letters is allowed up to three characters.
            if (reference.Length > 3)
            {
                return false;
            }
            isWholeColumn = true;
            column = DateConverter.anfb(reference);
            return allowWholeRowOrColumn;
        }
        // For "A$1" the column text is "A" and the row is marked absolute; for "B12" it is "B".
        if (reference[digitIndex - 1] != '$')
        {
            columnText = reference.Substring(0, digitIndex);
        }
        else
        {
            columnText = reference.Substring(0, digitIndex - 1);
            rowAbsolute = true;
        }
        if (columnText.Length > 3)
        {
            return false;
        }
        rowText = reference.Substring(digitIndex);
        // Only this branch checks that every character after the first digit is a digit, so "A1B"
        // fails.
        for (int i = 0; i < rowText.Length; i++)
        {
            if (!char.IsDigit(rowText, i))
            {
                return false;
            }
        }
        row = int.Parse(rowText) - 1;
        column = DateConverter.anfb(columnText);
        return column <= 255;
    }
    /// <summary>
    /// Sets up the operator and parenthesis characters in charBuffer, and errorMessage from
    /// CellsColor.b("", 1), once before the class is first used.
    /// </summary>
    static CellReferenceParser2()
    {
        charBuffer = new char[] { '+', '-', '*', '/', '<', '>', '=', '^', '&', '(', ')' };
        errorMessage = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1);
    }
}
