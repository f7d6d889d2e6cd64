/*
 * Turns cell values and per-cell format data read from an EvaluationContext2 into small results: a
 * boolean grid, 0/1 doubles, a rounded integer, and strings built from CellsColor.b lookups. Most
 * of the work is scanning the semicolon-separated text returned by apbw(). When that text is null
 * or empty, methods fall back on a numeric code such as apbs() or apbi(). ContainsColorKey and
 * GetIndexedColorName build the static dictionaries ColorIndexTable.bahe and bahf on their first
 * call and reuse them afterwards. BuildCellReference hands non-empty text to
 * RewriteFormulaReferences, which in turn relies on HasColorTag, IsCurrencySymbol and
 * GetIndexedColorName.
 */
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class FormulaTextConverter
{
    /// <summary>
    /// Builds a boolean grid the same height as the input and as wide as row 0, where a cell is
    /// true only if the source cell is an ErrorValue3 that IsSkippableKind accepts; for example
    /// {{ErrorValue3.Name, 5}, null} gives {{true, false}, {false, false}}.
    /// </summary>
    internal static object[][] MapCellGrid(object[][] grid)
    {
        object[][] result = new object[grid.Length][];
        // Every output row gets this width, taken from the first input row, and each row is read
        // only up to it.
        int columnCount = grid[0].Length;

        for (int row = 0; row < result.Length; row++)
        {
            result[row] = new object[columnCount];
            // A null input row still yields a full row of false, so every element of the result is
            // a non-null array.
            if (grid[row] == null)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    result[row][column] = false;
                }
                continue;
            }
            for (int column = 0; column < columnCount; column++)
            {
                // The type test keeps non-error values such as numbers or strings from reaching
                // the enum cast; they map to false.
                if (grid[row][column] is ErrorValue3)
                    result[row][column] = IsSkippableKind((ErrorValue3)grid[row][column]);
                else
                    result[row][column] = false;
            }
        }
        return result;
    }

    /// <summary>
    /// True for exactly the seven listed members; any other value of the enum, named or not, gives
    /// false.
    /// </summary>
    internal static bool IsSkippableKind(ErrorValue3 kind)
    {
        switch (kind)
        {
            case ErrorValue3.Null:
            case ErrorValue3.Value:
            case ErrorValue3.Reference:
            case ErrorValue3.Name:
            case ErrorValue3.Number:
            case ErrorValue3.NotAvailable:
            case ErrorValue3.Spill:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns 1 when the first ';' section, after dropping everything up to its last ']', contains
    /// both '(' and ')', otherwise 0. For example "[Red](0.00);0" gives 1 and "#,##0;(#,##0)" gives
    /// 0. A null context gives 0.
    /// </summary>
    internal static double ParseSpanValue(EvaluationContext2 context)
    {
        if (context == null) { return 0; }

        CellFormat7 format = context.lmo();
        string formatText = format.apbw();
        // With no text, the answer comes from apbs() alone: 5 to 8 and 37 to 44 give 1, and any
        // other value gives 0.
        if (formatText == null || formatText == "")
        {
            switch (format.apbs())
            {
                case 5: case 6: case 7: case 8:
                case 37: case 38: case 39: case 40: case 41: case 42: case 43: case 44:
                    return 1;
            }
            return 0;
        }

        // Split always returns at least one element, so index 0 exists even when the text has no
        // ';'.
        string section = formatText.Split(new char[] { ';' })[0];
        // LastIndexOf removes all leading bracket tags at once, so "[Red][<0](0)" becomes "(0)".
        // The order of the two parentheses is not checked.
        int bracketEnd = section.LastIndexOf(']');
        if (bracketEnd != -1)
        {
            section = section.Substring(bracketEnd + 1);
        }
        if (section.IndexOf('(') == -1) { return 0; }
        if (section.IndexOf(')') == -1) { return 0; }
        return 1;
    }

    /// <summary>
    /// True only when the key is found in ColorIndexTable.bahe and maps to 0 to 9. A null key gives
    /// false. The lookup is exact, so callers lower-case the text first.
    /// </summary>
    internal static bool ContainsColorKey(string key)
    {
        int colorKey = 6;
        if (key == null) { return false; }

        // The table is created on the first call and reused by later calls, with ten entries whose
        // values are 0 through 9.
        if (ColorIndexTable.bahe == null)
        {
            ColorIndexTable.bahe = new Dictionary<string, int>(10)
            {
                { CellsColor.b("", colorKey), 0 }, { CellsColor.b("", colorKey), 1 }, { CellsColor.b("", colorKey), 2 },
                { CellsColor.b("", colorKey), 3 }, { CellsColor.b("", colorKey), 4 }, { CellsColor.b("", colorKey), 5 },
                { CellsColor.b("", colorKey), 6 }, { CellsColor.b("", colorKey), 7 }, { CellsColor.b("", colorKey), 8 },
                { CellsColor.b("", colorKey), 9 }
            };
        }

        int colorIndex;
        if (!ColorIndexTable.bahe.TryGetValue(key, out colorIndex)) { return false; }

        // The entries added above all carry values 0 to 9, so any key found among them returns
        // true here.
        switch (colorIndex)
        {
            case 0: case 1: case 2: case 3: case 4: case 5: case 6: case 7: case 8: case 9:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns 1 when the second ';' section starts with a bracket tag whose lower-cased content
    /// passes ContainsColorKey. For "0;[Red]-0" the content "Red" is checked as "red". Without
    /// text, apbs() 6, 8, 38 or 40 give 1 and any other value gives 0.
    /// </summary>
    internal static double ParseBoundedValue(EvaluationContext2 context)
    {
        if (context == null) { return 0; }

        CellFormat7 format = context.lmo();
        string formatText = format.apbw();
        if (formatText == null || formatText == "")
        {
            switch (format.apbs())
            {
                case 6: return 1;
                case 7: return 0;
                case 8: return 1;
            }
            switch (format.apbs())
            {
                case 38: return 1;
                case 39: return 0;
                case 40: return 1;
            }
            return 0;
        }

        string[] sections = formatText.Split(new char[] { ';' });
        // Text with no ';' has no second section, so it gives 0.
        if (sections.Length < 2) { return 0; }

        string negativeSection = sections[1];
        if (negativeSection == null || negativeSection == "") { return 0; }
        // The tag must be at the very start of the section; "-[Red]0" gives 0.
        if (negativeSection[0] != '[') { return 0; }

        int bracketEnd = negativeSection.IndexOf(']');
        if (bracketEnd == -1) { return 0; }

        // Takes the characters between '[' and the first ']'. For "[]" this is the empty string,
        // which is then looked up like any other key.
        negativeSection = negativeSection.Substring(1, bracketEnd - 1);
        if (!ContainsColorKey(negativeSection.ToLower())) { return 0; }
        return 1;
    }

    /// <summary>
    /// Rounds the xlp value for the context's column by adding 0.5 and truncating to int: 8.43
    /// gives 8 and 8.5 gives 9. Negative values truncate toward zero, so -2.7 gives -2. A null
    /// context gives 8.
    /// </summary>
    internal static double RoundedMetric(EvaluationContext2 context)
    {
        if (context == null) { return 8; }
        return (int)(context.GetCell().xlp(context.GetColumn()) + 0.5);
    }

    /// <summary>
    /// Every path, including a null context and every lly() result, returns CellsColor.b with key
    /// 4; lly() is called only when the context is non-null.
    /// </summary>
    internal static string FormatFontName(EvaluationContext2 context)
    {
        int typeKey = 4;
        if (context == null) { return CellsColor.b("", typeKey); }

        switch (context.lly())
        {
            case CellKind6.Number:
                return CellsColor.b("", typeKey);
            case CellKind6.Text:
                return CellsColor.b("", typeKey);
            case CellKind6.Formula:
                return CellsColor.b("", typeKey);
        }
        return CellsColor.b("", typeKey);
    }

    /// <summary>
    /// Returns "" unless the context is non-null, lly() is Formula and apbq() is one of the eight
    /// listed Alignment2 members. Those members return CellsColor.b with key 6 in four groups.
    /// </summary>
    internal static string ResolveFillPattern(EvaluationContext2 context)
    {
        int prefixKey = 6;
        if (context == null) { return ""; }
        if (context.lly() != CellKind6.Formula) { return ""; }

        switch (context.lmo().apbq())
        {
            case Alignment2.Left:
            case Alignment2.Center:
                return CellsColor.b("", prefixKey);
            case Alignment2.Right:
            case Alignment2.Justify:
            case Alignment2.CenterAcrossSelection:
            case Alignment2.Distributed:
                return CellsColor.b("", prefixKey);
            case Alignment2.Fill:
                return CellsColor.b("", prefixKey);
            case Alignment2.JustifyDistributed:
                return CellsColor.b("", prefixKey);
        }
        return "";
    }

    /// <summary>
    /// Passes through lnp() from the context, or null when there is no context.
    /// </summary>
    internal static object ReadObjectValue(EvaluationContext2 context)
    {
        if (context != null) { return context.lnp(); }
        return null;
    }

    /// <summary>
    /// Returns 1 for a null context or when apbt() is true, otherwise 0.
    /// </summary>
    internal static double IsEmptyRange(EvaluationContext2 context)
    {
        if (context == null) { return 1; }
        if (context.lmo().apbt()) { return 1; }
        return 0;
    }

    /// <summary>
    /// Copies format text while dropping quoted literals, escapes, '_' and '*' pairs and most
    /// commas. It stops at the first ';' when firstSectionOnly is set, otherwise at the second.
    /// With firstSectionOnly false, "#,##0_);[Red]\"$\"#,##0" becomes "#,##0;[Red]$#,##0".
    /// </summary>
    internal static string NormalizeFormulaText(string text, bool firstSectionOnly)
    {
        int length = text.Length;
        StringBuilder builder = new StringBuilder(length);
        int sectionCount = 0;

        for (int index = 0; index < length; index++)
        {
            char current = text[index];
            // Characters above ',' include ';', '\\', '_', letters, digits and '['. Characters
            // below ',' other than the quote, apostrophe and '*' (for example '#' or space) reach
            // the final else and are copied.
            if (current > ',')
            {
                if (current == ';')
                {
                    // The first ';' is kept only when two sections are allowed. The second ';'
                    // always ends the output without being appended.
                    if (firstSectionOnly) { return builder.ToString(); }
                    sectionCount++;
                    if (sectionCount >= 2) { return builder.ToString(); }
                    builder.Append(text[index]);
                }
                else if (current == '\\')
                {
                    // A backslash is always dropped. The character after it is skipped too, unless
                    // it is a space, '(', ')' or '-', which the next pass copies. A trailing
                    // backslash just ends the loop.
                    if (index + 1 < text.Length)
                    {
                        char next = text[index + 1];
                        if (next != ' ' && next != '(' && next != ')' && next != '-')
                        {
                            index++;
                        }
                    }
                    else
                    {
                        index++;
                    }
                }
                else if (current == '_')
                {
                    // '_' drops itself and the one character after it.
                    index++;
                }
                else
                {
                    builder.Append(text[index]);
                }
            }
            else if (current == '"')
            {
                int quoteStart = index;
                index++;
                while (index < length && text[index] != '"') { index++; }
                // A quoted literal is dropped whole. A literal that is exactly "$" leaves '$'
                // behind. An unclosed quote drops the rest of the text.
                if (index < length && index == quoteStart + 2 && text[quoteStart + 1] == '$')
                {
                    builder.Append('$');
                }
            }
            else if (current == '\'')
            {
                index++;
                while (index < length && text[index] != '\'') { index++; }
            }
            else if (current == '*')
            {
                // '*' drops itself and the character after it.
                index++;
            }
            else if (current == ',')
            {
                // A comma survives only when followed by '#' or '0', so "#,##0" keeps it but "0,,"
                // loses both.
                if (index + 1 < text.Length)
                {
                    char next = text[index + 1];
                    if (next == '#' || next == '0')
                    {
                        builder.Append(text[index]);
                    }
                }
            }
            else
            {
                builder.Append(text[index]);
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Accepts the dollar, pound, euro and fullwidth yen signs only.
    /// </summary>
    internal static bool IsCurrencySymbol(char symbol)
    {
        return symbol == '$' || symbol == '\u00A3' || symbol == '\u20AC' || symbol == '\uFFE5';
    }

    /// <summary>
    /// Checks only the first '[' at or after startIndex and the first ']' after it. For "0;[Red]0"
    /// with startIndex 2, "red" is passed to ContainsColorKey.
    /// </summary>
    internal static bool HasColorTag(string text, int startIndex)
    {
        int openIndex = text.IndexOf('[', startIndex);
        if (openIndex == -1) { return false; }

        int closeIndex = text.IndexOf(']', openIndex);
        if (closeIndex == -1) { return false; }

        string tag = text.Substring(openIndex + 1, closeIndex - openIndex - 1);
        return ContainsColorKey(tag.ToLower());
    }

    /// <summary>
    /// Looks the key up in ColorIndexTable.bahf, built on first use with 24 entries valued 0 to 23.
    /// It maps the index to a CellsColor.b result with key 6, grouped as 0–5, 6–11, 12–15, 16, 17,
    /// 18–19, 20–21, 22 and 23. A null or unknown key also returns CellsColor.b with key 6.
    /// </summary>
    internal static string GetIndexedColorName(string key)
    {
        int nameKey = 6;
        if (key == null) { return CellsColor.b("", nameKey); }

        if (ColorIndexTable.bahf == null)
        {
            ColorIndexTable.bahf = new Dictionary<string, int>(24)
            {
                { CellsColor.b("", nameKey), 0 }, { CellsColor.b("", nameKey), 1 }, { CellsColor.b("", nameKey), 2 }, { CellsColor.b("", nameKey), 3 },
                { CellsColor.b("", nameKey), 4 }, { CellsColor.b("", nameKey), 5 }, { CellsColor.b("", nameKey), 6 }, { CellsColor.b("", nameKey), 7 },
                { CellsColor.b("", nameKey), 8 }, { CellsColor.b("", nameKey), 9 }, { CellsColor.b("", nameKey), 10 }, { CellsColor.b("", nameKey), 11 },
                { CellsColor.b("", nameKey), 12 }, { CellsColor.b("", nameKey), 13 }, { CellsColor.b("", nameKey), 14 }, { CellsColor.b("", nameKey), 15 },
                { CellsColor.b("", nameKey), 16 }, { CellsColor.b("", nameKey), 17 }, { CellsColor.b("", nameKey), 18 }, { CellsColor.b("", nameKey), 19 },
                { CellsColor.b("", nameKey), 20 }, { CellsColor.b("", nameKey), 21 }, { CellsColor.b("", nameKey), 22 }, { CellsColor.b("", nameKey), 23 }
            };
        }

        int nameIndex;
        if (!ColorIndexTable.bahf.TryGetValue(key, out nameIndex)) { return CellsColor.b("", nameKey); }

        switch (nameIndex)
        {
            case 0: case 1: case 2: case 3: case 4: case 5:
                return CellsColor.b("", nameKey);
            case 6: case 7: case 8: case 9: case 10: case 11:
                return CellsColor.b("", nameKey);
            case 12: case 13: case 14: case 15:
                return CellsColor.b("", nameKey);
            case 16:
                return CellsColor.b("", nameKey);
            case 17:
                return CellsColor.b("", nameKey);
            case 18: case 19:
                return CellsColor.b("", nameKey);
            case 20: case 21:
                return CellsColor.b("", nameKey);
            case 22:
                return CellsColor.b("", nameKey);
            case 23:
                return CellsColor.b("", nameKey);
        }
        return CellsColor.b("", nameKey);
    }

    /// <summary>
    /// Makes one pass over the lower-cased text of the first section and records currency, percent,
    /// thousands, exponent, parentheses, digits, decimal count, "general" and date letters. It then
    /// builds the result from CellsColor.b pieces with key 15.
    /// </summary>
    internal static string RewriteFormulaReferences(string formatText)
    {
        int codeKey = 15;
        formatText = formatText.ToLower();
        int length = formatText.Length;
        int sectionEnd = formatText.Length;
        bool hasCurrency = false;
        bool hasPercent = false;
        bool hasThousands = false;
        bool hasExponent = false;
        int decimalPlaces = -1;
        bool hasParenthesis = false;
        bool hasDigits = false;
        bool hasColorInNextSection = false;
        bool isGeneral = false;
        StringBuilder dateTokens = new StringBuilder();

        for (int index = 0; index < length; index++)
        {
            char current = formatText[index];
            // Above 'm', only currency characters above 'y' and the letters 's' and 'y' matter.
            // Other letters such as 'n' or 'p' are ignored.
            if (current > 'm')
            {
                if (current > 'y')
                {
                    if (current == '\u00A3' || current == '\u20AC' || current == '\uFFE5')
                    {
                        hasCurrency = true;
                    }
                }
                else if (current == 's' || current == 'y')
                {
                    dateTokens.Append(formatText[index]);
                }
            }
            else if (current > ';')
            {
                switch (current)
                {
                    // Bracketed content is skipped, so letters inside a tag like "[red]" are not
                    // collected as date tokens.
                    case '[':
                        index++;
                        while (index < length && formatText[index] != ']') { index++; }
                        break;
                    // Only an escaped quote or apostrophe is skipped, so it cannot open a literal.
                    // Any other escaped character is examined normally, so "\d" still adds 'd' to
                    // the date tokens.
                    case '\\':
                        if (index + 1 < formatText.Length)
                        {
                            char next = formatText[index + 1];
                            if (next == '"' || next == '\'')
                            {
                                index++;
                            }
                        }
                        break;
                    case '_':
                        index++;
                        break;
                    // "am/pm" adds five characters and "a/p" adds three. A lone 'a' is ignored.
                    case 'a':
                        if (index + 4 < formatText.Length && formatText[index + 1] == 'm' && formatText[index + 2] == '/'
                            && formatText[index + 3] == 'p' && formatText[index + 4] == 'm')
                        {
                            dateTokens.Append(formatText, index, 5);
                            index += 4;
                        }
                        else if (index + 2 < formatText.Length && formatText[index + 1] == '/' && formatText[index + 2] == 'p')
                        {
                            dateTokens.Append(formatText, index, 3);
                            index += 2;
                        }
                        break;
                    case 'd':
                    case 'h':
                    case 'm':
                        dateTokens.Append(formatText[index]);
                        break;
                    // An exponent such as "e+" ends the scan at once, so a later ';' is never
                    // seen. In "0.00e+00;[red]0", sectionEnd stays at the full length and the
                    // color check is skipped.
                    case 'e':
                        if (index + 1 < formatText.Length)
                        {
                            char next = formatText[index + 1];
                            if (next == '+' || next == '-' || (next >= '0' && next <= '9'))
                            {
                                hasExponent = true;
                                index = formatText.Length - 1;
                            }
                        }
                        break;
                    case 'g':
                        // The bound check makes sure seven characters remain before "general" is
                        // compared.
                        if (index + 6 < formatText.Length && formatText.Substring(index, 7) == "general")
                        {
                            isGeneral = true;
                            index += 6;
                        }
                        break;
                }
            }
            else
            {
                switch (current)
                {
                    case '"':
                        {
                            int quoteStart = index;
                            index++;
                            while (index < length && formatText[index] != '"') { index++; }
                            // A one-character literal such as "\"$\"" sets hasCurrency through
                            // IsCurrencySymbol, but only while no currency has been found yet.
                            if (index < length && !hasCurrency && index == quoteStart + 2)
                            {
                                hasCurrency = IsCurrencySymbol(formatText[quoteStart + 1]);
                            }
                        }
                        break;
                    case '#':
                    case '0':
                        hasDigits = true;
                        // decimalPlaces is -1 until a '.' appears, so only '#' and '0' after the
                        // point are counted; "#,##0.00" ends with 2.
                        if (decimalPlaces >= 0)
                        {
                            decimalPlaces++;
                        }
                        break;
                    case '$':
                        hasCurrency = true;
                        break;
                    case '%':
                        hasPercent = true;
                        break;
                    case '\'':
                        {
                            int quoteStart = index;
                            index++;
                            while (index < length && formatText[index] != '\'') { index++; }
                            if (index < length && !hasCurrency && index == quoteStart + 2)
                            {
                                hasCurrency = IsCurrencySymbol(formatText[quoteStart + 1]);
                            }
                        }
                        break;
                    case '(':
                        hasParenthesis = true;
                        break;
                    case '*':
                        index++;
                        break;
                    case ',':
                        hasThousands = true;
                        break;
                    case '.':
                        // Every '.' resets the count to 0, so digits after a second point restart
                        // it.
                        decimalPlaces = 0;
                        break;
                    case '/':
                        if (index + 1 < formatText.Length)
                        {
                            char next = formatText[index + 1];
                            // A '/' followed by '#', '?' or a digit returns at once and ignores
                            // everything gathered so far; "# ?/?" takes this exit.
                            if (next == '#' || next == '?' || (next >= '0' && next <= '9'))
                            {
                                return CellsColor.b("", codeKey);
                            }
                        }
                        break;
                    case ';':
                        // Stops at the first ';' and records whether the next section has a color
                        // tag. Setting index to the length ends the loop.
                        sectionEnd = index;
                        hasColorInNextSection = HasColorTag(formatText, index + 1);
                        index = formatText.Length;
                        break;
                }
            }
        }

        StringBuilder result = new StringBuilder();
        // Two or more date-token characters select the GetIndexedColorName path and ignore the
        // numeric flags. "mm/dd/yyyy" looks up "mmddyyyy". A single token such as "d" falls
        // through to the numeric path.
        if (dateTokens.Length > 1)
        {
            result.Append(GetIndexedColorName(dateTokens.ToString()));
        }
        else
        {
            // A text that starts with ';' returns here, before any color or parenthesis suffix is
            // added.
            if (sectionEnd == 0) { return CellsColor.b("", codeKey); }

            if (isGeneral && !hasDigits)
            {
                result.Append(CellsColor.b("", codeKey));
            }

            if (hasDigits)
            {
                // Only one numeric piece is added, in this priority: percent, exponent, currency,
                // thousands, plain. It is followed by the decimal count, or 0 when there was no
                // point or no digit after it.
                if (hasPercent)
                    result.Append(CellsColor.b("", codeKey));
                else if (hasExponent)
                    result.Append(CellsColor.b("", codeKey));
                else if (hasCurrency)
                    result.Append(CellsColor.b("", codeKey));
                else if (hasThousands)
                    result.Append(CellsColor.b("", codeKey));
                else
                    result.Append(CellsColor.b("", codeKey));

                if (decimalPlaces <= 0)
                    result.Append(0);
                else
                    result.Append(decimalPlaces);
            }
        }

        // Both suffixes are added on the date path and on the numeric path alike.
        if (hasColorInNextSection)
        {
            result.Append(CellsColor.b("", codeKey));
        }
        if (hasParenthesis)
        {
            result.Append(CellsColor.b("", codeKey));
        }
        // Text with nothing recognised, for example "@", still returns the fallback piece rather
        // than an empty string.
        if (result.Length <= 0) { return CellsColor.b("", codeKey); }
        return result.ToString();
    }

    /// <summary>
    /// A null context or null format returns CellsColor.b with key 3. Non-empty text goes to
    /// RewriteFormulaReferences. Otherwise apbi() 0 to 11 and 14 to 22 each have their own return,
    /// and 12, 13 and any other value reach the final one.
    /// </summary>
    internal static string BuildCellReference(EvaluationContext2 context)
    {
        int codeKey = 3;
        if (context == null) { return CellsColor.b("", codeKey); }

        CellFormat7 format = context.lmo();
        if (format == null) { return CellsColor.b("", codeKey); }

        string formatText = format.apbw();
        if (formatText != null && formatText != "")
        {
            return RewriteFormulaReferences(formatText);
        }

        switch (format.apbi())
        {
            case 0: return CellsColor.b("", codeKey);
            case 1: return CellsColor.b("", codeKey);
            case 2: return CellsColor.b("", codeKey);
            case 3: return CellsColor.b("", codeKey);
            case 4: return CellsColor.b("", codeKey);
            case 5: return CellsColor.b("", codeKey);
            case 6: return CellsColor.b("", codeKey);
            case 7: return CellsColor.b("", codeKey);
            case 8: return CellsColor.b("", codeKey);
            case 9: return CellsColor.b("", codeKey);
            case 10: return CellsColor.b("", codeKey);
            case 11: return CellsColor.b("", codeKey);
            case 14: return CellsColor.b("", codeKey);
            case 15: return CellsColor.b("", codeKey);
            case 16: return CellsColor.b("", codeKey);
            case 17: return CellsColor.b("", codeKey);
            case 18: return CellsColor.b("", codeKey);
            case 19: return CellsColor.b("", codeKey);
            case 20: return CellsColor.b("", codeKey);
            case 21: return CellsColor.b("", codeKey);
            case 22: return CellsColor.b("", codeKey);
        }
        return CellsColor.b("", codeKey);
    }
}
