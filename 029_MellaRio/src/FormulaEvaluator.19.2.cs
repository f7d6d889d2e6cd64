/*
 * Evaluates formula arguments and tokens into text or numbers. ParseNumericArguments splits an
 * argument list, expands ranges and runs each piece through EvaluateToken. EvaluateToken picks a
 * path from the token's leading characters: quoted text, nested formulas, numeric literals, cell
 * references resolved through ResolveSheetReference, or expressions handled by ParseFormula2 and
 * ParseFormula. EvaluateReference reads a cell's raw value from the engine, parses and caches it
 * as a LabelSet in the name table under CurrentKey, and later reuses or recomputes it. Per-engine
 * state comes from GetThreadContext, which returns one shared FormulaCache or one cache per engine
 * id, depending on ContextState.
 */
using MellaRio.Calculation;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// Allows surrounding whitespace, a sign on either side, a decimal point, thousands separators
    /// and an exponent, but not currency symbols or parentheses; it is used with a null provider,
    /// so the current culture applies.
    /// </summary>
    private const NumberStyles NumericStyles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;

    /// <summary>
    /// An argument containing ':' is expanded into its cells, and any other argument is evaluated
    /// directly. Empty results are skipped, so "A1:A3" with A2 empty gives two values. Text equal
    /// to trueText counts as 1, and unparseable text counts as 0 because TryParse leaves value at 0
    /// on failure.
    /// </summary>
    private double[] ParseNumericArguments(string arguments)
    {
        double value;
        // Starts empty so that a failure while evaluating the first token adds no value.
        string text = "";
        ArrayList values = new ArrayList();
        UnquoteText(ref arguments);
        string[] parts = SplitArguments(arguments);
        for (int index = 0; index < parts.Length; index++)
        {
            string part = parts[index];
            if (part.IndexOf(':') > -1)
            {
                string[] cells = ExpandRangeReferences(part);
                for (int cellIndex = 0; cellIndex < cells.Length; cellIndex++)
                {
                    try
                    {
                        text = EvaluateToken(cells[cellIndex]);
                    }
                    catch
                    {
                    }
                    if (text.Length > 0)
                    {
                        value = 0.0;
                        // Uppercasing the evaluated text makes the match ignore its case; any
                        // other non-numeric text, falseText included, ends up as 0.
                        if (text.ToUpper() == trueText)
                        {
                            value = 1.0;
                        }
                        else
                        {
                            double.TryParse(text, NumericStyles, null, out value);
                        }
                        values.Add(value);
                    }
                }
            }
            else
            {
                try
                {
                    text = EvaluateToken(part);
                }
                catch
                {
                }
                if (text.Length > 0)
                {
                    value = 0.0;
                    if (text.ToUpper() == trueText)
                    {
                        value = 1.0;
                    }
                    else
                    {
                        double.TryParse(text, NumericStyles, null, out value);
                    }
                    values.Add(value);
                }
            }
        }
        // Converts the boxed doubles to a typed array; input with no non-empty results yields an
        // empty array.
        return (double[])values.ToArray(typeof(double));
    }

    /// <summary>
    /// Builds the lookup key from the column label followed by the row number, prefixed by the
    /// engine's sheet name when the cache holds sheets. It returns "" when the name table has no
    /// entry, and otherwise returns the entry's primary text after formatting.
    /// </summary>
    public string ResolveCellText(IFormulaEngine engine, int row, int column)
    {
        FormulaCache cache = GetThreadContext(engine);
        string key = GridBounds.ToColumnLabel(column) + row.ToString();
        if (cache.Sheets != null)
        {
            string sheetName = cache.SheetNames[engine] as string;
            key = sheetName + key;
        }
        if (!GetNameTable().ContainsKey(key))
        {
            return "";
        }
        LabelSet label = GetNameTable()[key] as LabelSet;
        string text = label.Primary();
        FormatReference(ref text);
        return text;
    }

    /// <summary>
    /// Raises TextFormatting so subscribers can replace the text through the event args; with no
    /// subscribers the text is left unchanged.
    /// </summary>
    internal void FormatReference(ref string text)
    {
        if (TextFormatting != null)
        {
            TextFormattingEventArgs args = new TextFormattingEventArgs(text);
            TextFormatting(this, args);
            text = args.GetText();
        }
    }

    /// <summary>
    /// Years below 1900 are taken as offsets, so year 5 becomes 1905. The serial is 1 plus the
    /// whole days since BaseDate. When Excel1900LeapBug is set, a date 59 days after BaseDate gives
    /// 60 and becomes 61, so every serial above 59 is one higher.
    /// </summary>
    private int ComputeSerialDate(int year, int month, int day)
    {
        int serial;
        if (year < 1900)
        {
            year += 1900;
        }
        // The DateTime constructor throws for an out-of-range month or day, so the caller must
        // pass a valid date.
        TimeSpan span = new DateTime(year, month, day, 0, 0, 0) - BaseDate;
        serial = 1 + span.Days;
        if (Excel1900LeapBug && serial > 59)
        {
            serial++;
        }
        return serial;
    }

    private double ToSerialNumber(DateTime date)
    {
        // ToOADate keeps the time of day, so noon adds a .5 fraction to the serial; the same
        // above-59 shift applies.
        double serial = 1.0 + date.ToOADate() - BaseOADate;
        if (Excel1900LeapBug && serial > 59.0)
        {
            serial++;
        }
        return serial;
    }

    /// <summary>
    /// When ContextState is 0, every engine shares the single ThreadContext. Otherwise each engine
    /// gets its own cache, keyed by its id in EngineIds, so the engine must already be registered
    /// there or the unboxing cast fails.
    /// </summary>
    internal static FormulaCache GetThreadContext(IFormulaEngine engine)
    {
        if (ContextState == 0)
        {
            if (ThreadContext == null)
            {
                ThreadContext = new FormulaCache();
            }
            return ThreadContext;
        }
        if (ContextTable == null)
        {
            ContextTable = new Hashtable();
        }
        int id = (int)EngineIds[engine];
        // A Hashtable returns null for a missing key, so each id's cache is created once and
        // reused afterwards.
        if (ContextTable[id] == null)
        {
            ContextTable.Add(id, new FormulaCache());
        }
        return ContextTable[id] as FormulaCache;
    }

    /// <summary>
    /// Returns -1 when the cache has no sheets or when the sheet name, after the fixed marker text
    /// is removed, does not parse as a number. Otherwise the parsed number is truncated to an int.
    /// </summary>
    public int GetCellInt(IFormulaEngine engine)
    {
        double number;
        FormulaCache cache = GetThreadContext(engine);
        if (cache.Sheets == null)
        {
            return -1;
        }
        string text = cache.SheetNames[engine] as string;
        text = text.Replace(CellsColor.b("", 14), "");
        if (!double.TryParse(text, NumberStyles.Any, null, out number))
        {
            return -1;
        }
        return (int)number;
    }

    /// <summary>
    /// Extracts a leading "!name!" segment, so "!Sheet2!A1" gives "!Sheet2!". It returns "" unless
    /// the text is longer than two characters and starts with '!'. Without a closing '!', one is
    /// appended anyway, so "!abc" gives "!abc!".
    /// </summary>
    private string QuoteSheetName(string text)
    {
        string result = "";
        if (text.Length <= 2 || text[0] != '!')
        {
            return result;
        }
        char mark = '!';
        result = mark.ToString();
        int index = 1;
        while (index < text.Length && text[index] != '!')
        {
            result = result + text[index];
            index++;
        }
        result = result + '!';
        return result;
    }

    /// <summary>
    /// Splits on the list separator except inside regions opened and closed by the first Delimiter
    /// character, and keeps those quote characters in the parts. With a comma separator and
    /// double-quote delimiter, a,"b,c",d gives a, "b,c" and d.
    /// </summary>
    public string[] SplitArguments2(string text)
    {
        List<string> parts = new List<string>();
        int start = 0;
        bool inQuotes = false;
        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            if (ch == Delimiter[0])
            {
                inQuotes = !inQuotes;
            }
            else if (!inQuotes && ch == GetListSeparator())
            {
                parts.Add(text.Substring(start, index - start));
                start = index + 1;
            }
        }
        // The last segment is always added, so empty text yields one empty part and a trailing
        // separator yields a trailing empty part.
        parts.Add(text.Substring(start));
        string[] result = new string[parts.Count];
        parts.CopyTo(result);
        return result;
    }

    /// <summary>
    /// A cached label for CurrentKey is reused. A new one is built only when the engine's raw value
    /// starts with the formula character: its parsed form goes into Tertiary and its looked-up
    /// value into Secondary, and the label is registered in the name table.
    /// </summary>
    private string EvaluateReference(int row, int column, IFormulaEngine engine)
    {
        double number;
        LabelSet label = GetNameTable()[CurrentKey] as LabelSet;
        object value = engine.GetCaculateValue(row, column);
        string result = value != null ? value.ToString() : "";
        if (result.Length > 0 && result[0] == FormulaEngine.FormulaCharacter && label == null)
        {
            label = new LabelSet();
            label.Primary(value.ToString());
            if (!NameCache().ContainsKey(CurrentKey))
            {
                NameCache().Add(CurrentKey, new Hashtable());
            }
            bool parsed = true;
            try
            {
                label.Tertiary(ParseFormulaOperand(value.ToString()));
            }
            catch (Exception ex)
            {
                // With IgnoreErrors the message itself becomes the result and the label is
                // dropped, so nothing is cached; otherwise the message is cached as the label's
                // value.
                if (IgnoreErrors)
                {
                    result = ex.Message;
                    label = null;
                }
                else
                {
                    label.Secondary(ex.Message);
                }
                parsed = false;
            }
            if (parsed)
            {
                label.Secondary(LookupCachedValue(label.Tertiary()));
            }
            if (label != null)
            {
                label.SentinelValue = DefaultIndex;
                GetNameTable().Add(CurrentKey, label);
                result = label.Secondary() != null ? label.Secondary() : "";
            }
        }
        if (label != null)
        {
            // While calculating, and not ignoring errors, the stored value is returned as is;
            // otherwise it is looked up again from the parsed form and stored back.
            if (IsCalculating3() && !IgnoreErrors)
            {
                result = label.Secondary() != null ? label.Secondary() : "";
            }
            else
            {
                result = LookupCachedValue(label.Tertiary());
                label.Secondary(result);
                label.SentinelValue = DefaultIndex;
            }
        }
        if (result == null)
        {
            result = "";
        }
        // A result ending in this one-character suffix with a numeric remainder is divided by 100,
        // so 25 followed by the suffix becomes 0.25.
        if (result.EndsWith(CellsColor.b("", 19)) && double.TryParse(result.Substring(0, result.Length - 1), NumberStyles.Any, null, out number))
        {
            double fraction = number / 100.0;
            result = fraction.ToString();
        }
        return result;
    }

    public virtual string EvaluateToken(string token)
    {
        double number;
        if (IsEmptyString(token))
        {
            return "";
        }
        if (token[0] == Delimiter[0])
        {
            return token;
        }
        if (token[0] == '\u0092' || token[0] == 'q')
        {
            token = token.Replace('{', '(');
            token = token.Replace('}', ')');
            return ParseFormula(token);
        }
        // The remainder after the first character is evaluated; if it is numeric, the negated
        // number is returned, so a remainder evaluating to "5" gives "-5". Otherwise the whole
        // token is parsed.
        if (token.Length > 1 && token.Substring(0, 2) == CellsColor.b("", 0))
        {
            token = token.Replace('{', '(');
            token = token.Replace('}', ')');
            string inner = token.Substring(1);
            inner = ParseFormula(inner);
            double negated = 0.0;
            if (!double.TryParse(inner, out negated))
            {
                return ParseFormula(token);
            }
            negated = -negated;
            return negated.ToString();
        }
        if (token.StartsWith(CellsColor.b("", 0)))
        {
            token = CellsColor.b("", 0) + token.Substring(3);
        }
        else if (token.StartsWith(CellsColor.b("", 0)))
        {
            token = CellsColor.b("", 0) + token.Substring(2);
        }
        // Every 'u' in the token becomes '-' before the numeric and reference checks.
        token = token.Replace('u', '-');
        if (!char.IsUpper(token[0]) && (char.IsDigit(token[0]) || token[0] == GetDecimalSeparator() || token[0] == '-' || token[0] == 'n'))
        {
            // A leading 'n' is dropped before parsing. During calculation the literal text is
            // returned unchanged; otherwise it is normalized through double.ToString.
            if (token[0] == 'n')
            {
                token = token.Substring(1);
            }
            if (double.TryParse(token, NumericStyles, null, out number))
            {
                if (GetIsCalculating())
                {
                    return token;
                }
                return number.ToString();
            }
            if (token.StartsWith(trueText) || token.StartsWith(falseText))
            {
                return token;
            }
        }
        // A token counts as a reference when it starts with '!', or when it starts with an
        // uppercase letter and has no operator or bracket characters.
        bool isReference = (token.IndexOfAny(new char[] { '+', '-', '/', '*', ')', ')', '{' }) == -1 && char.IsUpper(token[0])) || token[0] == '!';
        if (isReference)
        {
            // A reference to the cell being evaluated is removed from its pending list and its key
            // is invalidated, and then evaluation stops with an ArgumentException.
            if (token == CurrentKey)
            {
                ArrayList pending = (ArrayList)CellCache()[token];
                if (pending != null && pending.IndexOf(token) > -1)
                {
                    pending.Remove(token);
                }
                InvalidateKey(CurrentKey);
                throw new ArgumentException(ErrorMessages[ErrorMessageIndex] + token);
            }
            string text = ResolveSheetReference(token);
            if (token == trueText || token == falseText)
            {
                return text;
            }
            // Outside calculation, numeric text with the delimiter removed is normalized, so "007"
            // becomes "7".
            if (!GetIsCalculating() && text.Length > 0 && double.TryParse(text.Replace(Delimiter, ""), NumberStyles.Any, null, out number))
            {
                text = number.ToString();
            }
            CollectReferences(token);
            return text;
        }
        // Whatever is left is an expression: braces become parentheses, ParseFormula2 runs first,
        // and the same divide-by-100 suffix rule is applied before the final ParseFormula.
        token = token.Replace('{', '(');
        token = token.Replace('}', ')');
        token = ParseFormula2(token);
        if (token.EndsWith(CellsColor.b("", 0)) && double.TryParse(token.Substring(0, token.Length - 1), NumberStyles.Any, null, out number))
        {
            double fraction = number / 100.0;
            token = fraction.ToString();
        }
        if (token == CellsColor.b("", 0))
        {
            return CellsColor.b("", 0);
        }
        return ParseFormula(token);
    }
}
