/*
 * Reads a spreadsheet cell's number-format information and reduces it to small numeric flags,
 * codes and strings. ReadCoefficient, ReadIndexedValue and RenderCell take the format object from
 * NewNode() and prefer its raw format string, split into sections on ';'. Only when that string is
 * null or empty do they switch on an integer code from OutlineLevel or TagId instead.
 * TranslateFormula and UnquoteText scan a raw format string one character at a time, skipping
 * quoted literals, bracketed parts and escape pairs. Two lookup dictionaries are built on first
 * use and kept in static fields of FunctionTable, so every later call reuses the same instances.
 */
using System;
using System.Text;
using System.Collections.Generic;

internal class FormulaUtilities
{
    /// <summary>
    /// Builds a boolean grid with the same number of rows as the input, where an entry is true only
    /// when the input holds an ErrorValue2 that IsStructural accepts; null rows, null entries and
    /// any other value give false. For example the row {ErrorValue2.Name, 5} becomes {true, false}.
    /// </summary>
    internal static object[][] ConvertNested(object[][] values)
    {
        object[][] retval;
        // Every output row takes the first row's width, so values must be non-empty with a
        // non-null first row. A later row shorter than that throws, and a longer row is cut to the
        // width.
        int width = values[0].Length;
        retval = new object[values.Length][];
        for (int i = 0; i < values.Length; ++i)
        {
            retval[i] = new object[width];
            // A null row has no entries to read, so it is filled with false to keep the grid
            // rectangular.
            if (values[i] != null)
            {
                for (int j = 0; j < width; ++j)
                {
                    if (values[i][j] is ErrorValue2)
                    {
                        retval[i][j] = IsStructural((ErrorValue2)values[i][j]);
                    }
                    else if (values[i][j] == null)
                    {
                        retval[i][j] = false;
                    }
                    else
                    {
                        retval[i][j] = false;
                    }
                }
            }
            else
            {
                for (int j = 0; j < width; ++j)
                {
                    retval[i][j] = false;
                }
            }
        }
        return retval;
    }

    /// <summary>
    /// Seven error kinds give true and DivideByZero and GettingData give false. Any value not named
    /// in the switch also reaches the final return and gives false.
    /// </summary>
    internal static bool IsStructural(ErrorValue2 value)
    {
        switch (value)
        {
            case ErrorValue2.Null:
            case ErrorValue2.Value:
            case ErrorValue2.Reference:
            case ErrorValue2.Name:
            case ErrorValue2.Number:
            case ErrorValue2.NotAvailable:
            case ErrorValue2.Spill:
            {
                return true;
            }
            case ErrorValue2.DivideByZero:
            case ErrorValue2.GettingData:
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Gives 1 or 0 as a double, and 0 for a null cell. With a raw format string, only the first
    /// section counts: everything up to and including its last ']' is dropped, and the result is 1
    /// if both '(' and ')' remain, in either order. For example "[x](0.00);0" becomes "[x](0.00)"
    /// and then "(0.00)", which gives 1.
    /// </summary>
    internal static double ReadCoefficient(Cell3 cell)
    {
        string text = null;
        if (cell != null)
        {
            CellFormat7 shape = cell.NewNode();
            if (shape.NameRaw() != null && shape.NameRaw() != "")
            {
                text = shape.NameRaw();
                string[] sections = text.Split(new char[1] { ';' });
                text = sections[0];
                int end = text.LastIndexOf(']');
                if (end != -1)
                {
                    text = text.Substring(end + 1);
                }
                if (text.IndexOf('(') != -1 && text.IndexOf(')') != -1)
                {
                    return 1;
                }
                return 0;
            }
            // Used only when the raw format string is null or empty. Codes 5 to 8 and 37 to 44
            // give 1, and any other code falls through to 0.
            switch (shape.OutlineLevel())
            {
                case 37:
                case 38:
                case 39:
                case 40:
                case 41:
                case 42:
                case 43:
                case 44:
                    return 1;
                case 5:
                case 6:
                case 7:
                case 8:
                    return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns true when the exact, case-sensitive name is a key of the shared table whose value is
    /// between 0 and 9. Callers lowercase their input before calling, and null gives false.
    /// </summary>
    internal static bool IsKnownShortName(string name)
    {
        if (name == null)
        {
            return false;
        }
        // The table is built only when the static field is still null, so the ten entries are
        // added once and every later call, including those from HasBracketedKnown, reads the same
        // dictionary.
        if (FunctionTable.azid == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
            dictionary.Add("#norm_f", 0);
            dictionary.Add("h:mm am/pm", 1);
            dictionary.Add("h:mm:ss am/pm", 2);
            dictionary.Add("h:mm", 3);
            dictionary.Add("h:mm:ss", 4);
            dictionary.Add("m/d/yy h:mm", 5);
            dictionary.Add("mm:ss", 6);
            dictionary.Add("mm:ss.0", 7);
            dictionary.Add("@", 8);
            dictionary.Add("[h]:mm:ss", 9);
            FunctionTable.azid = dictionary;
        }
        int value;
        if (FunctionTable.azid.TryGetValue(name, out value) && value >= 0 && value <= 9)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Looks at the second section of the raw format string. When that section starts with '[', the
    /// text up to the first ']' is lowercased and checked with IsKnownShortName. For example
    /// "0;[h:mm]0" gives "h:mm" and returns 1, while a format with only one section returns 0.
    /// </summary>
    internal static double ReadIndexedValue(Cell3 cell)
    {
        if (cell != null)
        {
            CellFormat7 shape = cell.NewNode();
            if (shape.NameRaw() != null && shape.NameRaw() != "")
            {
                string text = shape.NameRaw();
                string[] sections = text.Split(new char[1] { ';' });
                if (sections.Length >= 2)
                {
                    text = sections[1];
                    if (text != null && text != "" && text[0] == '[')
                    {
                        int end = text.IndexOf(']');
                        if (end != -1)
                        {
                            if (IsKnownShortName(text.Substring(1, end - 1).ToLower()))
                            {
                                return 1;
                            }
                        }
                    }
                }
                return 0;
            }
            // Used only when there is no raw format string. The codes 6, 8, 38 and 40 give 1,
            // which is a subset of the codes that ReadCoefficient accepts.
            switch (shape.OutlineLevel())
            {
                case 6:
                case 8:
                    return 1;
                case 38:
                case 40:
                    return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// A null cell gives 8. Otherwise the column width in characters is rounded half up by adding
    /// 0.5 and truncating: 8.43 gives 8 and 8.5 gives 9. The result is returned as a whole-number
    /// double.
    /// </summary>
    internal static double MeasureWidth(Cell3 cell)
    {
        if (cell == null)
        {
            return 8;
        }
        return (int)(cell.Workbook2().GetColumnWidthChars(cell.GetColumn()) + 0.5);
    }

    internal static string GetTypeName(Cell3 cell)
    {
        if (cell == null)
        {
            return "";
        }
        switch (cell.ValueType())
        {
            case CellType2.Number:
                return "";
            case CellType2.Boolean:
            case CellType2.Text:
                return "";
            default:
                return "";
        }
    }

    internal static string GetValueText(Cell3 cell)
    {
        if (cell == null)
        {
            return "";
        }
        if (cell.ValueType() == CellType2.Text)
        {
            switch ((Alignment7) cell.NewNode().VerticalAlignment())
            {
                case Alignment7.Left:
                case Alignment7.Center:
                    return "";
                case Alignment7.Right:
                case Alignment7.Justify:
                case Alignment7.CenterAcrossSelection:
                case Alignment7.Distributed:
                    return "";
                case Alignment7.Indent:
                    return "";
                case Alignment7.Fill:
                    return "";
            }
        }
        return "";
    }

    /// <summary>
    /// Returns the cell's Value2, or null when there is no cell.
    /// </summary>
    internal static object GetPayload(Cell3 cell)
    {
        if (cell != null)
        {
            return cell.Value2();
        }
        return null;
    }

    /// <summary>
    /// Gives 1 when the cell is null or its format reports italic, and 0 otherwise.
    /// </summary>
    internal static double IsNonEmpty(Cell3 cell)
    {
        if (cell != null)
        {
            if (cell.NewNode().IsItalic())
            {
                return 1;
            }
        }
        else
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Copies a format string without its literal and layout parts. Quoted text and single-quoted
    /// text are dropped, except that a quoted single '$' is kept. Backslash, '_' and '*' each drop
    /// themselves and the next character. A ',' is kept only before '#' or '0'. format must be
    /// non-null. For example "0.00;(0.00);0" with firstSectionOnly false gives "0.00;(0.00)".
    /// </summary>
    internal static string UnquoteText(string format, bool firstSectionOnly)
    {
        int length = format.Length;
        StringBuilder stringBuilder = new StringBuilder(length);
        int sections = 0;
        int i = 0;
        while (i < length)
        {
            char c = format[i];
            // The branches are split by character code: ';', '\\' and '_' lie above ',', while
            // '"', '\'', '*' and ',' lie at or below it. Each special character is therefore
            // tested in only one branch.
            if (c > ',')
            {
                if (c == ';')
                {
                    if (firstSectionOnly)
                    {
                        return stringBuilder.ToString();
                    }
                    sections++;
                    // When all sections are wanted, the first ';' is copied and copying stops at
                    // the second one, so at most two sections come back.
                    if (sections >= 2)
                    {
                        return stringBuilder.ToString();
                    }
                    stringBuilder.Append(format[i]);
                }
                else if (c == '\\')
                {
                    if (i + 1 < format.Length)
                    {
                        char next = format[i + 1];
                        if (next == ' ' || next == '(' || next == ')' || next == '-')
                        {
                            // Before a space, '(', ')' or '-', this decrement cancels the next
                            // increment. Only the backslash is then skipped, and the following
                            // character is copied on the next pass. Before any other character,
                            // both the backslash and that character are skipped.
                            i--;
                        }
                    }
                    i++;
                }
                else if (c == '_')
                {
                    i++;
                }
                else
                {
                    stringBuilder.Append(format[i]);
                }
            }
            else if (c == '"')
            {
                int start = i++;
                while (i < length && format[i] != '"')
                {
                    i++;
                }
                // i == start + 2 means exactly one character sits between the quotes. An
                // unterminated quote runs to the end of the string and copies nothing.
                if (i < length && i == start + 2 && format[start + 1] == '$')
                {
                    stringBuilder.Append('$');
                }
            }
            else if (c == '\'')
            {
                i++;
                while (i < length && format[i] != '\'')
                {
                    i++;
                }
            }
            else
            {
                switch (c)
                {
                    case '*':
                        i++;
                        break;
                    case ',':
                        if (i + 1 < format.Length)
                        {
                            char next = format[i + 1];
                            if (next == '#' || next == '0')
                            {
                                stringBuilder.Append(format[i]);
                            }
                        }
                        break;
                    default:
                        stringBuilder.Append(format[i]);
                        break;
                }
            }
            i++;
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Accepts '$' and three further characters, the same four that TranslateFormula's direct
    /// currency case matches.
    /// </summary>
    internal static bool IsCurrencySymbol(char symbol)
    {
        switch (symbol)
        {
            case '$':
                return true;
            case (char)163:
            case (char)8364:
            case '\uffe5':
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Only the first bracket pair at or after startIndex is examined. Its inner text is lowercased
    /// and checked against the short-name table. A missing '[' or a missing ']' after it gives
    /// false.
    /// </summary>
    internal static bool HasBracketedKnown(string format, int startIndex)
    {
        int open = format.IndexOf('[', startIndex);
        if (open == -1)
        {
            return false;
        }
        int close = format.IndexOf(']', open);
        if (close == -1)
        {
            return false;
        }
        string inner = format.Substring(open + 1, close - open - 1);
        return IsKnownShortName(inner.ToLower());
    }

    /// <summary>
    /// Looks up the exact, case-sensitive name in a 24-entry table built once into a static field.
    /// The stored index is then mapped to a result, with several indices grouped so they share one
    /// result. Null and unknown names give an empty string.
    /// </summary>
    internal static string LookupFunctionName(string name)
    {
        if (name == null)
        {
            return "";
        }
        if (FunctionTable.azie == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(24);
            dictionary.Add("Albany7", 0);
            dictionary.Add("Albany WT CJK7", 1);
            dictionary.Add("Albany WT CJK M7", 2);
            dictionary.Add("Albany WT J7", 3);
            dictionary.Add("Albany WT JK7", 4);
            dictionary.Add("Albany WT K7", 5);
            dictionary.Add("Andale WT J7", 6);
            dictionary.Add("Andale WT7", 7);
            dictionary.Add("Arev Mono7", 8);
            dictionary.Add("Arev Sans7", 9);
            dictionary.Add("Arev Serif7", 10);
            dictionary.Add("Arial Unicode MS7", 11);
            dictionary.Add("Courier New7", 12);
            dictionary.Add("Courier New CUR7", 13);
            dictionary.Add("Courier New WT7", 14);
            dictionary.Add("Courier New WT J7", 15);
            dictionary.Add("DejaVu Math TeX Gyre7", 16);
            dictionary.Add("\"))1", 17);
            dictionary.Add("DejaVu Sans7", 18);
            dictionary.Add("DejaVu Sans Mono7", 19);
            dictionary.Add("DejaVu Serif7", 20);
            dictionary.Add("DejaVu Serif Condensed7", 21);
            dictionary.Add("Droid Sans Fallback WT7", 22);
            dictionary.Add("FreeMono7", 23);
            FunctionTable.azie = dictionary;
        }
        int value;
        if (FunctionTable.azie.TryGetValue(name, out value))
        {
            switch (value)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    return "FreeSans1";
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                    return "OpenSymbol1";
                case 12:
                case 13:
                case 14:
                case 15:
                    return "Monospaced1";
                case 16:
                    return "StarSymbol1";
                case 17:
                    return "\")))))1";
                case 18:
                case 19:
                    return "Bitstream Vera Sans1";
                case 20:
                case 21:
                    return "Bitstream Vera Serif1";
                case 22:
                    return "Nimbus Mono L1";
                case 23:
                    return "Nimbus Roman1";
            }
        }
        return "";
    }

    /// <summary>
    /// Lowercases the format and makes one pass that stops at the first ';'. The pass records which
    /// kinds of characters appear and collects date letters. The result then comes from the date
    /// letters if there are at least two, or otherwise from a marker chosen by the flags followed
    /// by a decimal count. Fraction-like input returns at once.
    /// </summary>
    internal static string TranslateFormula(string format)
    {
        format = format.ToLower();
        int length = format.Length;
        int sectionEnd = format.Length;
        bool hasCurrency = false;
        bool hasPercent = false;
        bool hasThousands = false;
        bool hasExponent = false;
        // Stays -1 until a '.' is seen. After that, each '#' or '0' adds one, so "#,##0.00" ends
        // with 2, and a later '.' starts the count again at 0.
        int decimals = -1;
        bool hasParenthesis = false;
        bool hasDigits = false;
        bool hasKnownBracket = false;
        bool isGeneral = false;
        StringBuilder dateCodes = new StringBuilder();
        for (int i = 0; i < length; i++)
        {
            char c = format[i];
            switch (c)
            {
                case '"':
                {
                    int start = i++;
                    while (i < length && format[i] != '"')
                    {
                        i++;
                    }
                    // The !hasCurrency test keeps an earlier true from being overwritten by a
                    // later one-character literal that is not a currency symbol.
                    if (i < length && !hasCurrency && i == start + 2)
                    {
                        hasCurrency = IsCurrencySymbol(format[start + 1]);
                    }
                    break;
                }
                case '\'':
                {
                    int start = i++;
                    while (i < length && format[i] != '\'')
                    {
                        i++;
                    }
                    if (i < length && !hasCurrency && i == start + 2)
                    {
                        hasCurrency = IsCurrencySymbol(format[start + 1]);
                    }
                    break;
                }
                case '#':
                case '0':
                    hasDigits = true;
                    if (decimals >= 0)
                    {
                        decimals++;
                    }
                    break;
                case '$':
                case '\u00a3':
                case '\u20ac':
                case '\uffe5':
                    hasCurrency = true;
                    break;
                case '%':
                    hasPercent = true;
                    break;
                case '(':
                    hasParenthesis = true;
                    break;
                case '*':
                    i++;
                    break;
                case ',':
                    hasThousands = true;
                    break;
                case '.':
                    decimals = 0;
                    break;
                case '/':
                    // A '/' followed by '#', '?' or a digit ends the scan at once with an empty
                    // result. It does not matter what has been collected so far.
                    if (i + 1 < format.Length)
                    {
                        char next = format[i + 1];
                        if (next == '#' || next == '?' || (next >= '0' && next <= '9'))
                        {
                            return "";
                        }
                    }
                    break;
                case ';':
                    // Only the first section is analysed. The rest is only checked for a known
                    // bracketed name, and setting i to the length ends the loop.
                    sectionEnd = i;
                    hasKnownBracket = HasBracketedKnown(format, i + 1);
                    i = format.Length;
                    break;
                case '[':
                    // Bracketed content is skipped whole, so letters inside such as "[h]" never
                    // reach dateCodes.
                    i++;
                    while (i < length && format[i] != ']')
                    {
                        i++;
                    }
                    break;
                case '\\':
                    if (i + 1 < format.Length)
                    {
                        char next = format[i + 1];
                        // Only an escaped quote character is skipped, so it does not open a
                        // literal. Any other escaped character is scanned normally on the next
                        // pass.
                        if (next == '"' || next == '\'')
                        {
                            i++;
                        }
                    }
                    break;
                case '_':
                    i++;
                    break;
                case 'a':
                    // "am/pm" and "a/p" are added to dateCodes as whole units. Their letters, such
                    // as 'm', are not also counted on their own.
                    if (i + 4 < format.Length && format[i + 1] == 'm' && format[i + 2] == '/' && format[i + 3] == 'p' && format[i + 4] == 'm')
                    {
                        dateCodes.Append(format[i]);
                        dateCodes.Append(format[i + 1]);
                        dateCodes.Append(format[i + 2]);
                        dateCodes.Append(format[i + 3]);
                        dateCodes.Append(format[i + 4]);
                        i += 4;
                    }
                    else if (i + 2 < format.Length && format[i + 1] == '/' && format[i + 2] == 'p')
                    {
                        dateCodes.Append(format[i]);
                        dateCodes.Append(format[i + 1]);
                        dateCodes.Append(format[i + 2]);
                        i += 2;
                    }
                    break;
                case 'd':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                    dateCodes.Append(c);
                    break;
                case 'e':
                    if (i + 1 < format.Length)
                    {
                        char next = format[i + 1];
                        if (next == '+' || next == '-' || (next >= '0' && next <= '9'))
                        {
                            hasExponent = true;
                            // i is set so the loop's increment ends the scan. Nothing after an
                            // exponent is read, including any ';', so sectionEnd stays at the full
                            // length and hasKnownBracket stays false.
                            i = format.Length - 1;
                        }
                    }
                    break;
                case 'g':
                    // i + 6 < length ensures all seven letters of "general" fit before the ordinal
                    // compare, and the skip of six moves past them.
                    if (i + 6 < format.Length && string.CompareOrdinal(format, i, "general", 0, 7) == 0)
                    {
                        isGeneral = true;
                        i += 6;
                    }
                    break;
            }
        }
        StringBuilder result = new StringBuilder();
        // One date letter alone, such as the 'm' in "mm" read as one character twice, still gives
        // a length of 2. A format with just one such letter, though, is handled as a number format
        // instead.
        if (dateCodes.Length > 1)
        {
            result.Append(LookupFunctionName(dateCodes.ToString()));
        }
        else
        {
            // A first section that is empty, because the format starts with ';', gives an empty
            // result.
            if (sectionEnd == 0)
            {
                return "";
            }
            if (isGeneral && !hasDigits)
            {
                result.Append("");
            }
            if (hasDigits)
            {
                // Markers are chosen in order of precedence: percent, then exponent, then
                // currency, then thousands. Exactly one is added before the decimal count.
                if (hasPercent)
                {
                    result.Append("");
                }
                else if (hasExponent)
                {
                    result.Append("");
                }
                else if (hasCurrency)
                {
                    result.Append("");
                }
                else if (hasThousands)
                {
                    result.Append("");
                }
                else
                {
                    result.Append("");
                }
                // A missing '.' (-1) or a '.' with no placeholders after it (0) both add 0.
                if (decimals <= 0)
                {
                    result.Append(0);
                }
                else
                {
                    result.Append(decimals);
                }
            }
        }
        if (hasKnownBracket)
        {
            result.Append("");
        }
        if (hasParenthesis)
        {
            result.Append("");
        }
        if (result.Length <= 0)
        {
            return "";
        }
        return result.ToString();
    }

    /// <summary>
    /// A null cell gives "General" and a null format object gives an empty string. A non-empty raw
    /// format string is translated by TranslateFormula. Otherwise TagId picks a fixed string, and
    /// any id not listed, such as 12, 13 or anything above 22, gives "General".
    /// </summary>
    internal static string RenderCell(Cell3 cell)
    {
        if (cell == null)
        {
            return "General";
        }
        CellFormat7 shape = cell.NewNode();
        if (shape == null)
        {
            return "";
        }
        string text = shape.NameRaw();
        if (text != null && text != "")
        {
            return TranslateFormula(text);
        }
        int level = shape.TagId();
        switch (level)
        {
            case 0:
                return "";
            case 1:
                return "General";
            case 2:
                return "";
            case 3:
                return "";
            case 4:
                return "m/d/yy h:mm";
            case 5:
                return "General";
            case 6:
                return "General";
            case 7:
                return "h:mm:ss AM/PM";
            case 8:
                return "General";
            case 9:
                return "SS";
            case 10:
                return "";
            case 11:
                return "";
            case 14:
                return "m/d/yy";
            case 15:
                return "";
            case 16:
                return "";
            case 17:
                return "";
            case 18:
                return "";
            case 19:
                return "";
            case 20:
                return "";
            case 21:
                return "";
            case 22:
                return "";
            default:
                return "General";
        }
    }
}
