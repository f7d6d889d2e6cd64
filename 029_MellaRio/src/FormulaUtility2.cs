/*
 * Static helpers answer questions about one cell or one value for worksheet information functions:
 * which values are error values, whether a cell's number format puts parentheses in its first
 * section or a known bracket name at the start of its second, the rounded column width, the value
 * kind and a text-alignment prefix, and a short code that sums up the number format. Most cell
 * helpers read the format object from Cell.CreateCellRange and use its NameRaw text first; only
 * when that text is null or empty do they switch on a numeric id from the same object.
 * NormalizeReferenceText scans the format text once into flags and passes any date and time
 * letters it collected to ResolveSpecialName. ParseBracketedValue and HasKnownBracketName both
 * check bracket contents through IsKnownFunction. The two name tables are built on first use into
 * shared static fields of LookupTables and reused after that.
 */
using System.Collections.Generic;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Provides helpers for worksheet information functions.
/// </summary>
internal class FormulaUtility2
{
    /// <summary>
    /// Builds a grid of the same size that tells for each item whether it is an error value.
    /// </summary>
    /// <param name="values">2D array.</param>
    /// <returns>Grid of boolean results.</returns>
    internal static object[][] CloneArrayReplacingNulls(object[][] values)
    {
        // The result has the same number of rows as the input, and every row is given the width of
        // the first row. An empty outer array or a null first row fails here, before any row is
        // visited.
        object[][] result = new object[values.Length][];

        // Each non-null row must hold at least this many items or the indexing below throws; items
        // past this width in longer rows are ignored.
        int width = values[0].Length;

        for (int row = 0; row < result.Length; ++row)
        {
            result[row] = new object[width];

            // A null row still gets a full row of false, so callers always get a rectangular grid.
            if (values[row] == null)
            {
                for (int column = 0; column < width; ++column)
                    result[row][column] = false;

                continue;
            }

            for (int column = 0; column < width; ++column)
            {
                // Only ErrorValue2 items are passed to IsErrorValue; numbers, text, nulls and any
                // other objects become false.
                if (values[row][column] is ErrorValue2)
                    result[row][column] = IsErrorValue((ErrorValue2)values[row][column]);
                else
                    result[row][column] = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Whether the specified value counts as an error.
    /// </summary>
    /// <param name="value">Error value.</param>
    /// <returns>True for every error except two kinds.</returns>
    internal static bool IsErrorValue(ErrorValue2 value)
    {
        // Seven listed members give true and any other ErrorValue2 member falls to the default, so
        // a newly added member counts as no error until it is listed here.
        switch (value)
        {
            case ErrorValue2.Null:
            case ErrorValue2.DivisionByZero:
            case ErrorValue2.Value:
            case ErrorValue2.Reference:
            case ErrorValue2.Name:
            case ErrorValue2.Number:
            case ErrorValue2.GettingData:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Whether the first section of the cell's number format shows negatives in parentheses.
    /// </summary>
    /// <param name="cell">Cell to inspect.</param>
    /// <returns>1 if so, otherwise 0.</returns>
    internal static double ParseReferenceValue(Cell cell)
    {
        // A missing cell is treated as a format without parentheses.
        if (cell == null)
            return 0.0;

        CellFormat7 format = cell.CreateCellRange();
        string formatText = format.NameRaw();

        if (formatText != null && formatText != "")
        {
            // Only the text before the first ';' is checked, so parentheses that appear only in a
            // later section do not count. Text with no ';' is kept whole.
            formatText = formatText.Split(new char[] { ';' })[0];
            // Everything up to and including the last ']' is dropped, so bracket prefixes such as
            // colour or locale tags cannot supply the parentheses.
            int bracketEnd = formatText.LastIndexOf(']');

            if (bracketEnd != -1)
                formatText = formatText.Substring(bracketEnd + 1);

            // Both characters only have to be present somewhere; their order is not checked. For
            // "#,##0_)" the first section holds ')' but no '(' and gives 0, while "(#,##0)" gives
            // 1.
            if (formatText.IndexOf('(') == -1 || formatText.IndexOf(')') == -1)
                return 0.0;

            return 1.0;
        }

        // This fallback runs only when there is no format text. It tests the id returned by
        // OutlineLevel against a fixed set, and the set used by ParseBracketedValue is a subset of
        // it.
        switch (format.OutlineLevel())
        {
            case 5:
            case 6:
            case 7:
            case 8:
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 44:
                return 1.0;
            default:
                return 0.0;
        }
    }

    /// <summary>
    /// Whether the name is in the table of known bracket names.
    /// </summary>
    /// <param name="name">Lower-case name.</param>
    /// <returns>Whether the name is known.</returns>
    internal static bool IsKnownFunction(string name)
    {
        // A null name is reported as unknown without building the table.
        if (name == null)
            return false;

        // The table is built only while the shared field is null and is then stored for every
        // later call. Callers must pass lower-case text, because the dictionary uses the default
        // case-sensitive string comparison.
        if (LookupTables.LookupTable087 == null)
        {
            // Ten keys are added, with values 0 to 9 in order.
            Dictionary<string, int> table = new Dictionary<string, int>(10);
            table.Add(RecordTableEnumerator.b("", 5), 0);
            table.Add(RecordTableEnumerator.b("", 5), 1);
            table.Add(RecordTableEnumerator.b("", 5), 2);
            table.Add(RecordTableEnumerator.b("", 5), 3);
            table.Add(RecordTableEnumerator.b("", 5), 4);
            table.Add(RecordTableEnumerator.b("", 5), 5);
            table.Add(RecordTableEnumerator.b("", 5), 6);
            table.Add(RecordTableEnumerator.b("", 5), 7);
            table.Add(RecordTableEnumerator.b("", 5), 8);
            table.Add(RecordTableEnumerator.b("", 5), 9);
            LookupTables.LookupTable087 = table;
        }

        int index;

        if (!LookupTables.LookupTable087.TryGetValue(name, out index))
            return false;

        // Each value stored by the code above lies in 0 to 9, so with a table built here any key
        // that is found returns true.
        return index >= 0 && index <= 9;
    }

    /// <summary>
    /// Whether the cell's number format shows negatives in colour.
    /// </summary>
    /// <param name="cell">Cell to inspect.</param>
    /// <returns>1 if so, otherwise 0.</returns>
    internal static double ParseBracketedValue(Cell cell)
    {
        // A missing cell counts as a format without a bracketed name.
        if (cell == null)
            return 0.0;

        CellFormat7 format = cell.CreateCellRange();

        if (format.NameRaw() != null && format.NameRaw() != "")
        {
            string formatText = format.NameRaw();
            // The check looks at the second section, the one after the first ';'. Formats with a
            // single section return 0.
            string[] sections = formatText.Split(new char[] { ';' });

            if (sections.Length < 2)
                return 0.0;

            formatText = sections[1];

            if (formatText == null || formatText == "")
                return 0.0;

            // The bracket has to open the section. "0;-[Red]0" returns 0 because its second
            // section begins with '-'.
            if (formatText[0] != '[')
                return 0.0;

            int bracketEnd = formatText.IndexOf(']');

            if (bracketEnd == -1)
                return 0.0;

            // The name is the text between '[' and the first ']'. For "0;[Red]-0", bracketEnd is 4
            // and Substring(1, 3) gives "Red", which is lowered to "red" before the lookup.
            formatText = formatText.Substring(1, bracketEnd - 1);

            if (!IsKnownFunction(formatText.ToLower()))
                return 0.0;

            return 1.0;
        }

        // With no format text, the result comes from the OutlineLevel id. Only four ids give 1.
        switch (format.OutlineLevel())
        {
            case 6:
            case 8:
            case 38:
            case 40:
                return 1.0;
            default:
                return 0.0;
        }
    }

    /// <summary>
    /// Gets the cell's column metric rounded to a whole number.
    /// </summary>
    /// <param name="cell">Cell to inspect.</param>
    /// <returns>Rounded value, 8 when there is no cell.</returns>
    internal static double GetRoundedMetric(Cell cell)
    {
        // A missing cell returns 8 directly, without rounding.
        if (cell == null)
            return 8.0;

        // Adding 0.5 and then casting to int rounds halves up for positive widths: 8.43 becomes
        // 8.93 and truncates to 8, while 8.5 becomes 9.0 and gives 9. Negative widths would
        // truncate toward zero.
        return (int)(cell.Context().GetColumnWidthChars(cell.Column()) + 0.5);
    }

    /// <summary>
    /// Gets the text that describes the kind of the cell's value.
    /// </summary>
    /// <param name="cell">Cell to inspect.</param>
    /// <returns>Type text.</returns>
    internal static string FormatCellTypeName(Cell cell)
    {
        // A null cell gets the same text as a blank cell.
        if (cell == null)
            return RecordTableEnumerator.b("", 18);

        // Number and any kind not listed share the last branch, so only Blank and Text have their
        // own results.
        switch (cell.ValueKind())
        {
            case ValueKind8.Blank:
                return RecordTableEnumerator.b("", 18);
            case ValueKind8.Text:
                return RecordTableEnumerator.b("", 18);
            case ValueKind8.Number:
            default:
                return RecordTableEnumerator.b("", 18);
        }
    }

    /// <summary>
    /// Gets the prefix that matches the alignment of a text cell.
    /// </summary>
    /// <param name="cell">Cell to inspect.</param>
    /// <returns>Prefix text, empty when the cell holds no text.</returns>
    internal static string GetCellTypeText(Cell cell)
    {
        // Null cells and cells whose value kind is not Text return empty text before the format is
        // read.
        if (cell == null)
            return "";

        if (cell.ValueKind() != ValueKind8.Text)
            return "";

        // The alignment comes from the format's VerticalAlignment and is compared with ItemKind
        // members in four groups. Any member outside these groups returns empty text.
        switch (cell.CreateCellRange().VerticalAlignment())
        {
            case ItemKind.General:
            case ItemKind.Left:
                return RecordTableEnumerator.b("", 8);
            case ItemKind.Center:
            case ItemKind.Justify:
            case ItemKind.CenterAcrossSelection:
            case ItemKind.Distributed:
                return RecordTableEnumerator.b("", 8);
            case ItemKind.Right:
                return RecordTableEnumerator.b("", 8);
            case ItemKind.Fill:
                return RecordTableEnumerator.b("", 8);
            default:
                return "";
        }
    }

    /// <summary>
    /// Gets the computed value of the cell.
    /// </summary>
    /// <param name="cell">Cell to inspect.</param>
    /// <returns>Computed value or null.</returns>
    internal static object GetFormulaValue(Cell cell)
    {
        // This only guards against a null cell and returns whatever ComputedValue gives.
        if (cell != null)
            return cell.ComputedValue();

        return null;
    }

    /// <summary>
    /// Whether the cell's format flag is set; a missing cell counts as set.
    /// </summary>
    /// <param name="cell">Cell to inspect.</param>
    /// <returns>1 if set, otherwise 0.</returns>
    internal static double HasNonEmptyValue(Cell cell)
    {
        // A null cell gives 1, as does a cell whose format reports IsItalic; every other case
        // gives 0.
        if (cell == null || cell.CreateCellRange().IsItalic())
            return 1.0;

        return 0.0;
    }

    /// <summary>
    /// Strips literals, escapes, padding and repeat characters from a number format.
    /// </summary>
    /// <param name="format">Number format.</param>
    /// <param name="firstSectionOnly">Whether to stop at the first section separator.</param>
    /// <returns>Normalized format.</returns>
    internal static string NormalizeFormula(string format, bool firstSectionOnly)
    {
        // The format must not be null. The loop moves index forward by hand inside some cases, and
        // the shared increment at the bottom then steps past the last character those cases
        // consumed.
        int length = format.Length;
        StringBuilder builder = new StringBuilder(length);
        int sectionCount = 0;
        int index = 0;

        while (index < length)
        {
            char current = format[index];

            switch (current)
            {
                // With firstSectionOnly the text stops before the first ';'. Otherwise the first
                // ';' is kept and the second ends the text, so at most two sections are returned:
                // "a;b;c" gives "a;b".
                case ';':
                    if (firstSectionOnly)
                        return builder.ToString();

                    sectionCount++;

                    if (sectionCount >= 2)
                        return builder.ToString();

                    builder.Append(current);
                    break;

                // Before a space, '(', ')' or '-', only the backslash is dropped and the next
                // character is handled normally on the next pass, so "\(" keeps "(". Before any
                // other character, or at the end, the backslash and the character after it are
                // both dropped.
                case '\\':
                    if (index + 1 < length)
                    {
                        char next = format[index + 1];

                        if (next == ' ' || next == '(' || next == ')' || next == '-')
                            break;
                    }

                    index++;
                    break;

                // '_' and '*' are removed together with the padding or fill character that follows
                // them, so "0_)" gives "0".
                case '_':
                case '*':
                    index++;
                    break;

                // A double-quoted literal is skipped through its closing quote. The only literal
                // that leaves anything behind is exactly "$", which becomes a bare '$':
                // "\"$\"#,##0" gives "$#,##0". An unclosed quote removes the rest of the format.
                case '"':
                    {
                        int quoteStart = index;
                        index++;

                        while (index < length && format[index] != '"')
                            index++;

                        if (index < length && index == quoteStart + 2 && format[quoteStart + 1] == '$')
                            builder.Append('$');
                    }
                    break;

                // Single-quoted text is dropped whole, both quotes included.
                case '\'':
                    index++;

                    while (index < length && format[index] != '\'')
                        index++;
                    break;

                // A comma is kept only when '#' or '0' comes right after it, so grouping commas
                // stay and trailing scaling commas go: "0.0,," gives "0.0".
                case ',':
                    if (index + 1 < length)
                    {
                        char next = format[index + 1];

                        if (next == '#' || next == '0')
                            builder.Append(current);
                    }
                    break;

                // Everything else is copied, including brackets and their contents. Example:
                // "#,##0.00_);[Red](#,##0.00)" with firstSectionOnly false gives
                // "#,##0.00;[Red](#,##0.00)".
                default:
                    builder.Append(current);
                    break;
            }

            index++;
        }

        return builder.ToString();
    }

    /// <summary>
    /// Whether the character is a currency symbol.
    /// </summary>
    /// <param name="ch">Character to test.</param>
    /// <returns>Whether it is a currency symbol.</returns>
    internal static bool IsCurrencyChar(char ch)
    {
        // The four characters are dollar, pound, euro and fullwidth yen.
        return ch == '$' || ch == '\u00A3' || ch == '\u20AC' || ch == '\uFFE5';
    }

    /// <summary>
    /// Whether the first bracketed name from the start index is a known name.
    /// </summary>
    /// <param name="text">Text to search.</param>
    /// <param name="startIndex">Index to start from.</param>
    /// <returns>Whether a known name was found.</returns>
    internal static bool HasKnownBracketName(string text, int startIndex)
    {
        // Only the first '[' at or after startIndex is examined; later brackets are never tried.
        // The name is lowered before the lookup, so bracket case does not matter.
        int open = text.IndexOf('[', startIndex);

        if (open == -1)
            return false;

        int close = text.IndexOf(']', open);

        if (close == -1)
            return false;

        string name = text.Substring(open + 1, close - open - 1);
        return IsKnownFunction(name.ToLower());
    }

    /// <summary>
    /// Maps the date and time parts of a format to a format code.
    /// </summary>
    /// <param name="dateParts">Date and time parts.</param>
    /// <returns>Format code.</returns>
    internal static string ResolveSpecialName(string dateParts)
    {
        // A null input and an input not found in the table both get the same fallback text as the
        // default branch.
        if (dateParts == null)
            return RecordTableEnumerator.b("", 11);

        // Like the table in IsKnownFunction, this one is built only while its shared field is
        // null, with 24 keys mapped to 0 to 23. The lookup is case-sensitive, and
        // NormalizeReferenceText gives lower-case letters.
        if (LookupTables.LookupTable088 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(24);
            table.Add(RecordTableEnumerator.b("", 11), 0);
            table.Add(RecordTableEnumerator.b("", 11), 1);
            table.Add(RecordTableEnumerator.b("", 11), 2);
            table.Add(RecordTableEnumerator.b("", 11), 3);
            table.Add(RecordTableEnumerator.b("", 11), 4);
            table.Add(RecordTableEnumerator.b("", 11), 5);
            table.Add(RecordTableEnumerator.b("", 11), 6);
            table.Add(RecordTableEnumerator.b("", 11), 7);
            table.Add(RecordTableEnumerator.b("", 11), 8);
            table.Add(RecordTableEnumerator.b("", 11), 9);
            table.Add(RecordTableEnumerator.b("", 11), 10);
            table.Add(RecordTableEnumerator.b("", 11), 11);
            table.Add(RecordTableEnumerator.b("", 11), 12);
            table.Add(RecordTableEnumerator.b("", 11), 13);
            table.Add(RecordTableEnumerator.b("", 11), 14);
            table.Add(RecordTableEnumerator.b("", 11), 15);
            table.Add(RecordTableEnumerator.b("", 11), 16);
            table.Add(RecordTableEnumerator.b("", 11), 17);
            table.Add(RecordTableEnumerator.b("", 11), 18);
            table.Add(RecordTableEnumerator.b("", 11), 19);
            table.Add(RecordTableEnumerator.b("", 11), 20);
            table.Add(RecordTableEnumerator.b("", 11), 21);
            table.Add(RecordTableEnumerator.b("", 11), 22);
            table.Add(RecordTableEnumerator.b("", 11), 23);
            LookupTables.LookupTable088 = table;
        }

        int index;

        if (!LookupTables.LookupTable088.TryGetValue(dateParts, out index))
            return RecordTableEnumerator.b("", 11);

        // The 24 indices fall into nine groups, from 0–5 to the single index 23. With a table
        // built here the default branch is never reached.
        switch (index)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                return RecordTableEnumerator.b("", 11);
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
                return RecordTableEnumerator.b("", 11);
            case 12:
            case 13:
            case 14:
            case 15:
                return RecordTableEnumerator.b("", 11);
            case 16:
                return RecordTableEnumerator.b("", 11);
            case 17:
                return RecordTableEnumerator.b("", 11);
            case 18:
            case 19:
                return RecordTableEnumerator.b("", 11);
            case 20:
            case 21:
                return RecordTableEnumerator.b("", 11);
            case 22:
                return RecordTableEnumerator.b("", 11);
            case 23:
                return RecordTableEnumerator.b("", 11);
            default:
                return RecordTableEnumerator.b("", 11);
        }
    }

    /// <summary>
    /// Converts a number format to a short format code.
    /// </summary>
    /// <param name="format">Number format.</param>
    /// <returns>Format code.</returns>
    internal static string NormalizeReferenceText(string format)
    {
        // The whole format is lowered first, so the letter and name checks below test only
        // lower-case characters, and the colour lookup gets lower-case text as well.
        format = format.ToLower();
        int length = format.Length;
        // This stays at the full length unless a ';' is found. Its only use is the check further
        // down that spots a format starting with ';'.
        int sectionEnd = format.Length;
        bool hasCurrency = false;
        bool hasPercent = false;
        bool hasThousands = false;
        bool hasExponent = false;
        // -1 means no '.' has been seen yet. The first '.' sets it to 0, and each '#' or '0' after
        // that adds one, so "0.00" leaves it at 2. A later '.' resets it to 0.
        int decimals = -1;
        bool hasParentheses = false;
        bool hasDigits = false;
        bool hasColorSection = false;
        bool isGeneral = false;
        StringBuilder dateParts = new StringBuilder();

        for (int index = 0; index < length; index++)
        {
            char current = format[index];

            switch (current)
            {
                case '"':
                    {
                        int quoteStart = index;
                        index++;

                        while (index < length && format[index] != '"')
                            index++;

                        // Only a quoted literal of exactly one character is tested as currency, so
                        // "\"€\"0" sets the flag and "\"eur\"0" does not. An unclosed quote scans
                        // to the end.
                        if (index < length && !hasCurrency && index == quoteStart + 2)
                            hasCurrency = IsCurrencyChar(format[quoteStart + 1]);
                    }
                    break;

                case '\'':
                    {
                        int quoteStart = index;
                        index++;

                        while (index < length && format[index] != '\'')
                            index++;

                        if (index < length && !hasCurrency && index == quoteStart + 2)
                            hasCurrency = IsCurrencyChar(format[quoteStart + 1]);
                    }
                    break;

                case '#':
                case '0':
                    hasDigits = true;

                    if (decimals >= 0)
                        decimals++;
                    break;

                case '$':
                case '\u00A3':
                case '\u20AC':
                case '\uFFE5':
                    hasCurrency = true;
                    break;

                case '%':
                    hasPercent = true;
                    break;

                case '(':
                    hasParentheses = true;
                    break;

                // Padding and fill markers skip the character after them, so in "0_)" the ')' does
                // not set the parentheses flag.
                case '*':
                case '_':
                    index++;
                    break;

                case ',':
                    hasThousands = true;
                    break;

                case '.':
                    decimals = 0;
                    break;

                // A '/' followed by '#', '?' or a digit is taken as a fraction and returns at
                // once, whatever else the format holds. "a/p" never gets here because the 'a' case
                // consumes it first.
                case '/':
                    if (index + 1 < length)
                    {
                        char next = format[index + 1];

                        if (next == '#' || next == '?' || (next >= '0' && next <= '9'))
                            return RecordTableEnumerator.b("", 6);
                    }
                    break;

                // Only the first section is analysed. The rest is checked once for a known bracket
                // name, and then the loop ends. For "#,##0.00;[red]#,##0.00" the scan stops at
                // index 8 and "red" is looked up.
                case ';':
                    sectionEnd = index;
                    hasColorSection = HasKnownBracketName(format, index + 1);
                    index = length;
                    break;

                // Bracket contents are skipped whole, so letters, currency signs and digits inside
                // tags such as "[red]" or "[$-409]" set no flags.
                case '[':
                    index++;

                    while (index < length && format[index] != ']')
                        index++;
                    break;

                // The backslash skips only a quote that follows it, so an escaped quote does not
                // start a literal. Other escaped characters are read normally on the next pass, so
                // "\$" still sets the currency flag.
                case '\\':
                    if (index + 1 < length)
                    {
                        char next = format[index + 1];

                        if (next == '"' || next == '\'')
                            index++;
                    }
                    break;

                // "am/pm" and "a/p" are added to the date parts as whole tokens. A lone 'a' adds
                // nothing.
                case 'a':
                    if (index + 4 < length && format[index + 1] == 'm' && format[index + 2] == '/'
                        && format[index + 3] == 'p' && format[index + 4] == 'm')
                    {
                        dateParts.Append(format, index, 5);
                        index += 4;
                    }
                    else if (index + 2 < length && format[index + 1] == '/' && format[index + 2] == 'p')
                    {
                        dateParts.Append(format, index, 3);
                        index += 2;
                    }
                    break;

                // Exponent detection jumps to the last index, so nothing after it is scanned, not
                // even a ';' and its colour section. An 'e' not followed by a sign or a digit is
                // ignored.
                case 'e':
                    if (index + 1 < length)
                    {
                        char next = format[index + 1];

                        if (next == '+' || next == '-' || (next >= '0' && next <= '9'))
                        {
                            hasExponent = true;
                            index = format.Length - 1;
                        }
                    }
                    break;

                // The word "general" is consumed whole, so its letters are not taken as date
                // parts.
                case 'g':
                    if (index + 6 < length && format[index + 1] == 'e' && format[index + 2] == 'n'
                        && format[index + 3] == 'e' && format[index + 4] == 'r' && format[index + 5] == 'a'
                        && format[index + 6] == 'l')
                    {
                        isGeneral = true;
                        index += 6;
                    }
                    break;

                // Date and time letters are collected in order, so "mm/dd/yy" builds "mmddyy" for
                // ResolveSpecialName.
                case 'd':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                    dateParts.Append(current);
                    break;
            }
        }

        StringBuilder result = new StringBuilder();

        // Two or more date characters choose the date path, and the numeric flags are then
        // ignored. A single letter such as a lone 'd' falls through to the number path.
        if (dateParts.Length > 1)
        {
            result.Append(ResolveSpecialName(dateParts.ToString()));
        }
        else
        {
            // A format that begins with ';' has an empty first section and returns its own code at
            // once.
            if (sectionEnd == 0)
                return RecordTableEnumerator.b("", 6);

            // "general" adds its code only when no '#' or '0' was seen.
            if (isGeneral && !hasDigits)
                result.Append(RecordTableEnumerator.b("", 6));

            if (hasDigits)
            {
                // One number code is chosen in fixed priority order: percent, then exponent, then
                // currency, then thousands, then plain. For "$#,##0.00", currency beats thousands.
                if (hasPercent)
                    result.Append(RecordTableEnumerator.b("", 6));
                else if (hasExponent)
                    result.Append(RecordTableEnumerator.b("", 6));
                else if (hasCurrency)
                    result.Append(RecordTableEnumerator.b("", 6));
                else if (hasThousands)
                    result.Append(RecordTableEnumerator.b("", 6));
                else
                    result.Append(RecordTableEnumerator.b("", 6));

                // The decimal count comes after the code and is never negative: "0%" adds 0 and
                // "#,##0.00" adds 2.
                result.Append(decimals > 0 ? decimals : 0);
            }
        }

        // The colour and parentheses suffixes are added on both the date path and the number path,
        // in that order.
        if (hasColorSection)
            result.Append(RecordTableEnumerator.b("", 6));

        if (hasParentheses)
            result.Append(RecordTableEnumerator.b("", 6));

        // A format that sets no flag, such as "@", ends with an empty builder and gets the
        // fallback code.
        if (result.Length <= 0)
            return RecordTableEnumerator.b("", 6);

        return result.ToString();
    }

    /// <summary>
    /// Gets the format code of the cell's number format.
    /// </summary>
    /// <param name="cell">Cell to inspect.</param>
    /// <returns>Format code.</returns>
    internal static string GetReferenceText(Cell cell)
    {
        // A missing cell and a null format both give the same fallback code.
        if (cell == null)
            return RecordTableEnumerator.b("", 4);

        CellFormat7 format = cell.CreateCellRange();

        if (format == null)
            return RecordTableEnumerator.b("", 4);

        string formatText = format.NameRaw();

        // Any non-empty format text goes to NormalizeReferenceText, and the id switch below is not
        // used.
        if (formatText != null && formatText != "")
            return NormalizeReferenceText(formatText);

        // With no format text, the TagId value picks a code. Ids 0 to 11 and 14 to 22 each have a
        // case, while 12, 13 and any other id share the default.
        switch (format.TagId())
        {
            case 0:
                return RecordTableEnumerator.b("", 4);
            case 1:
                return RecordTableEnumerator.b("", 4);
            case 2:
                return RecordTableEnumerator.b("", 4);
            case 3:
                return RecordTableEnumerator.b("", 4);
            case 4:
                return RecordTableEnumerator.b("", 4);
            case 5:
                return RecordTableEnumerator.b("", 4);
            case 6:
                return RecordTableEnumerator.b("", 4);
            case 7:
                return RecordTableEnumerator.b("", 4);
            case 8:
                return RecordTableEnumerator.b("", 4);
            case 9:
                return RecordTableEnumerator.b("", 4);
            case 10:
                return RecordTableEnumerator.b("", 4);
            case 11:
                return RecordTableEnumerator.b("", 4);
            case 14:
                return RecordTableEnumerator.b("", 4);
            case 15:
                return RecordTableEnumerator.b("", 4);
            case 16:
                return RecordTableEnumerator.b("", 4);
            case 17:
                return RecordTableEnumerator.b("", 4);
            case 18:
                return RecordTableEnumerator.b("", 4);
            case 19:
                return RecordTableEnumerator.b("", 4);
            case 20:
                return RecordTableEnumerator.b("", 4);
            case 21:
                return RecordTableEnumerator.b("", 4);
            case 22:
                return RecordTableEnumerator.b("", 4);
            case 12:
            case 13:
            default:
                return RecordTableEnumerator.b("", 4);
        }
    }
}
