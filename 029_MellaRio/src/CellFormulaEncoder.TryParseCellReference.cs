internal partial class CellFormulaEncoder {
    /// <summary>
    /// Parses an A1-style reference, with optional '$' markers, into a zero-based row (the parsed
    /// number minus one) and a column index from FormatDetector.ColumnLettersToIndex. Whole-row and
    /// whole-column forms return the caller's result argument, while full cell references succeed
    /// only when the column index is at most 255. The ref flags are only ever set to true here,
    /// never cleared. Example: "B$3" gives columnText "B", rowAbsolute true and row 2.
    /// </summary>
    internal static bool TryParseCellReference(string text, out int row, out int column, bool result, ref bool rowAbsolute, ref bool columnAbsolute, ref bool isWholeRow, ref bool isWholeColumn) {
        row = 0;
        column = 0;
        int index = 0;
        string columnText;
        if (text[0] == '$') {
            // A digit right after the leading '$' marks an absolute whole-row reference, so "$5"
            // gives row 4.
            if (char.IsDigit(text, 1)) {
                rowAbsolute = true;
                isWholeRow = true;
                row = int.Parse(text.Substring(1)) - 1;
                return result;
            }
            columnAbsolute = true;
            // The scan starts at 2 because position 1 must be a column letter.
            for (int i = 2; i < text.Length; i++) {
                if (char.IsDigit(text, i)) {
                    index = i;
                    break;
                }
            }
            if (index == 0) {
                // With the leading '$', more than four characters means more than three column
                // letters.
                if (text.Length > 4) {
                    return false;
                }
                isWholeColumn = true;
                column = FormatDetector.ColumnLettersToIndex(text.Substring(1));
                return result;
            }
            // For "$C$7", index is 3 and a '$' precedes it, so Substring(1, 1) yields "C".
            if (text[index - 1] == '$') {
                columnText = text.Substring(1, index - 2);
                rowAbsolute = true;
            } else {
                columnText = text.Substring(1, index - 1);
            }
            row = int.Parse(text.Substring(index)) - 1;
            column = FormatDetector.ColumnLettersToIndex(columnText);
            return column <= 255;
        }
        // A leading digit with no '$' is a relative whole-row reference.
        if (char.IsDigit(text, 0)) {
            isWholeRow = true;
            row = int.Parse(text) - 1;
            return result;
        }
        for (int i = 1; i < text.Length; i++) {
            if (char.IsDigit(text, i)) {
                index = i;
                break;
            }
        }
        if (index == 0) {
            if (text.Length > 3) {
                return false;
            }
            isWholeColumn = true;
            column = FormatDetector.ColumnLettersToIndex(text);
            return result;
        }
        if (text[index - 1] == '$') {
            columnText = text.Substring(0, index - 1);
            rowAbsolute = true;
        } else {
            columnText = text.Substring(0, index);
        }
        // Column letters are capped at three, the same limit as the whole-column case.
        if (columnText.Length > 3) {
            return false;
        }
        string rowText = text.Substring(index);
        // The row part must be all digits, so "A1B" returns false here.
        for (int i = 0; i < rowText.Length; i++) {
            if (!char.IsDigit(rowText, i)) {
                return false;
            }
        }
        row = int.Parse(rowText) - 1;
        column = FormatDetector.ColumnLettersToIndex(columnText);
        return column <= 255;
    }
    static CellFormulaEncoder() {
        // Arithmetic, comparison and concatenation characters, plus parentheses.
        OperatorChars = new char[11]
        {
            '+',
            '-',
            '*',
            '/',
            '<',
            '>',
            '=',
            '^',
            '&',
            '(',
            ')'
        };
        int key = 3;
        DefaultText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
    }
}
