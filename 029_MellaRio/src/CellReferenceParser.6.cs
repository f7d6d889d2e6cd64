/*
 * Parses an A1-style cell reference such as "$B$3" into a zero-based row and column, recording
 * through ref flags whether each part was marked absolute with '$' and whether only a row or only
 * a column was given. The static constructor fills the shared DefaultPrefix and the Operators
 * character set used elsewhere in the class.
 */
using System;

internal partial class CellReferenceParser
{
    static CellReferenceParser()
    {
        DefaultPrefix = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6);
        Operators = new char[] { '+', '-', '*', '/', '<', '>', '=', '^', '&', '(', ')' };
    }

    /// <summary>
    /// The ref flags are only ever set to true, never cleared, so the caller must reset them first.
    /// Example: "$B$3" gives column 1 and row 2, with both absolute flags set.
    /// </summary>
    internal static bool TryParseCellAddress(string reference, out int row, out int column, bool allowPartial, ref bool isRowAbsolute, ref bool isColumnAbsolute, ref bool isRowOnly, ref bool isColumnOnly)
    {
        row = -1;
        column = -1;
        if (reference.Length == 0)
            return false;

        char[] chars = reference.ToUpper().ToCharArray();
        int position = 0;
        while (position < chars.Length)
        {
            char current = chars[position];
            if (current == '$')
            {
                position++;
                continue;
            }

            // A row must start with 1-9, so a leading '0' reaches the final return false.
            if (current >= '1' && current <= '9')
            {
                if (column == -1)
                {
                    if (!allowPartial)
                        return false;
                    isRowOnly = true;
                }
                if (position > 0 && chars[position - 1] == '$')
                    isRowAbsolute = true;

                // The row consumes the rest of the string, so any character after its digits fails
                // the parse and a row can only come last.
                row = chars[position] - '0';
                position++;
                while (position < chars.Length)
                {
                    if (!char.IsDigit(chars[position]))
                        return false;
                    row = row * 10 + chars[position] - '0';
                    position++;
                }
                // The row becomes zero-based, so 1048575 is the largest accepted value.
                row = row - 1;
                if (row > 1048575)
                    return false;
                // This step pushes the position past the end, so the outer loop stops.
                position++;
                continue;
            }

            if (current >= 'A' && current <= 'Z')
            {
                // A second run of letters after a column is rejected.
                if (column != -1)
                    return false;

                int end = position + 1;
                while (end < chars.Length && char.IsLetter(chars[end]))
                    end++;

                if (end == chars.Length)
                {
                    if (!allowPartial)
                        return false;
                    isColumnOnly = true;
                }
                // At most three letters are accepted, and the column must still not exceed 16383
                // after conversion.
                if (end - position > 3)
                    return false;
                if (position > 0 && chars[position - 1] == '$')
                    isColumnAbsolute = true;

                column = chars[position] - 'A' + 1;
                position++;
                while (position < end)
                {
                    // Letters are read in bijective base 26, so "AB" is 1*26+2 = 28 and becomes 27
                    // once made zero-based.
                    column = column * 26 + chars[position] - 'A' + 1;
                    position++;
                }
                column = column - 1;
                if (column > 16383)
                    return false;
                continue;
            }

            return false;
        }
        return true;
    }
}
