/*
 * Turns spreadsheet function argument text into values. SplitArguments and ParseNumericArgs break
 * argument lists apart. ParseCellToken sorts each piece into a quoted string, a number, a formula
 * or a name, and resolves names through ResolveFormula while recording dependencies.
 * GetCacheForEngine supplies a CalculationContext per engine, which GetCachedFormulaResult and
 * GetIntegerValue use to read sheet names before SymbolTable lookups. Two helpers turn dates into
 * day serial numbers counted from stored base values.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions : IDisposable
{
    /// <summary>
    /// Builds one double per non-empty argument. Plain items and each cell of a colon range go
    /// through ParseCellToken, text matching TrueText ignoring case becomes 1, and text TryParse
    /// rejects becomes 0. Cells resolving to "2", "" and "5" give {2, 5}.
    /// </summary>
    private double[] ParseNumericArgs(string text)
    {
        double number;
        string value = "";
        ArrayList values = new ArrayList();
        // UnquoteText takes the text by ref, so the split below sees the updated string.
        UnquoteText(ref text);
        string[] parts = SplitDelimitedText(text);
        string[] items = parts;
        for (int index = 0; index < items.Length; index++)
        {
            string part = items[index];
            if (part.IndexOf(':') > -1)
            {
                // ParseCellRange expands the range into single cell tokens, and each one adds its
                // own entry.
                string[] cells = ParseCellRange(part);
                for (int cellIndex = 0; cellIndex < cells.Length; cellIndex++)
                {
                    string cell = cells[cellIndex];
                    // Exceptions from ParseCellToken are discarded here, so one failing token does
                    // not stop the remaining arguments from being read.
                    try
                    {
                        value = ParseCellToken(cell);
                    }
                    catch
                    {
                    }
                    // Empty results are skipped instead of being counted as zero, so blank cells
                    // add no entry.
                    if (value.Length <= 0)
                    {
                        continue;
                    }
                    number = 0;
                    if (value.ToUpper() == TrueText)
                    {
                        number = 1;
                    }
                    else
                    {
                        // With a null provider the current culture is used; when parsing fails,
                        // number is set to 0 and still added.
                        double.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out number);
                    }
                    values.Add(number);
                }
            }
            else
            {
                try
                {
                    value = ParseCellToken(part);
                }
                catch
                {
                }
                if (value.Length <= 0)
                {
                    continue;
                }
                number = 0;
                if (value.ToUpper() == TrueText)
                {
                    number = 1;
                }
                else
                {
                    double.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out number);
                }
                values.Add(number);
            }
        }
        // Every element added above is a double, so the typed ToArray call unboxes each one.
        return (double[])values.ToArray(typeof(double));
    }

    /// <summary>
    /// Builds the key from the column name and the row, so "C" and 5 give "C5". When the context
    /// has a sheet cache, the engine's sheet name is prefixed. Unknown keys return an empty string
    /// without firing the formatting event.
    /// </summary>
    public string GetCachedFormulaResult(IFormulaEngine engine, int row, int column)
    {
        CalculationContext context;
        string key, sheetName;
        TextLabels label;
        context = GetCacheForEngine(engine);
        key = Bounds.ToColumnName(column) + row.ToString();
        if (context.sheetCache != null)
        {
            sheetName = context.sheetNames[engine] as string;
            key = sheetName + key;
        }
        if (!SymbolTable().ContainsKey(key))
        {
            return "";
        }
        label = SymbolTable()[key] as TextLabels;
        string result = label.Title;
        // Subscribed formatting handlers may replace the title before it is returned.
        FireStringEvent(ref result);
        return result;
    }

    /// <summary>
    /// Wraps the text in a NameEventArgs, invokes formattingHandlers and copies back Name, so
    /// handlers can rewrite the string. With no subscribers the text is unchanged.
    /// </summary>
    internal void FireStringEvent(ref string text)
    {
        NameEventArgs args;
        if (formattingHandlers != null)
        {
            args = new NameEventArgs(text);
            formattingHandlers(this, args);
            text = args.Name;
        }
    }

    /// <summary>
    /// Counts whole days from afox to the date and adds 1, so afox itself gives 1 and the next day
    /// 2. Years below 1900 are treated as offsets, so 95 becomes 1995. When IsDate1904 is set,
    /// serials above 59 get one more.
    /// </summary>
    private int DateToSerial(int year, int month, int day)
    {
        int serial = 0;
        if (year < 1900)
        {
            year += 1900;
        }
        int offset = 1;
        // The DateTime constructor throws for an invalid month or day.
        TimeSpan span = new DateTime(year, month, day, 0, 0, 0) - afox;
        serial = offset + span.Days;
        if (IsDate1904 && serial > 59)
        {
            serial++;
        }
        return serial;
    }

    /// <summary>
    /// Same scheme on OLE Automation dates: 1 plus ToOADate minus baseDateSerial. The time of day
    /// is kept as the fraction.
    /// </summary>
    private double DateTimeToSerial(DateTime date)
    {
        double serial;
        serial = 1 + date.ToOADate() - baseDateSerial;
        if (IsDate1904 && serial > 59)
        {
            serial++;
        }
        return serial;
    }

    /// <summary>
    /// When ThreadCounter is nonzero, each engine gets its own lazily created context, keyed by its
    /// EngineIndexes entry. Otherwise all engines share threadCache. The engine must already be in
    /// EngineIndexes, because unboxing a missing entry throws.
    /// </summary>
    internal static CalculationContext GetCacheForEngine(IFormulaEngine engine)
    {
        int index = 0;
        if (ThreadCounter != 0)
        {
            if (ThreadEngineValues == null)
            {
                ThreadEngineValues = new Hashtable();
            }
            index = (int)EngineIndexes[engine];
            // The Hashtable indexer yields null for a missing key, and this test keeps Add from
            // meeting a duplicate key.
            if (ThreadEngineValues[index] == null)
            {
                ThreadEngineValues.Add(index, new CalculationContext());
            }
            return ThreadEngineValues[index] as CalculationContext;
        }
        if (threadCache == null)
        {
            threadCache = new CalculationContext();
        }
        return threadCache;
    }

    /// <summary>
    /// Removes every occurrence of a RecordTableEnumerator.b string from the engine's sheet name,
    /// then parses the rest as a number and truncates it to int. It returns -1 when there is no
    /// sheet cache or the rest is not numeric.
    /// </summary>
    public int GetIntegerValue(IFormulaEngine engine)
    {
        string sheetName;
        double number;
        CalculationContext context;
        context = GetCacheForEngine(engine);
        if (context.sheetCache == null)
        {
            return -1;
        }
        sheetName = context.sheetNames[engine] as string;
        sheetName = sheetName.Replace(RecordTableEnumerator.b("", 8), "");
        if (double.TryParse(sheetName, NumberStyles.Any, null, out number))
        {
            return (int)number;
        }
        return -1;
    }

    /// <summary>
    /// Returns the leading bang-delimited segment, so "!abc!def" gives "!abc!". A missing closing
    /// mark is still appended, so "!abc" gives "!abc!". Text of two characters or fewer, or not
    /// starting with '!', gives "".
    /// </summary>
    private string EscapeExclamation(string text)
    {
        int index;
        string result = "";
        if (text.Length <= 2)
        {
            return result;
        }
        if (text[0] != '!')
        {
            return result;
        }
        index = 1;
        char marker = '!';
        result = marker.ToString();
        while (index < text.Length)
        {
            if (text[index] == '!')
            {
                break;
            }
            result += text[index];
            index++;
        }
        result += '!';
        return result;
    }

    /// <summary>
    /// Splits on ArgumentSeparator() only outside spans opened and closed by afsh[0] characters,
    /// and keeps those characters in the parts. A trailing separator yields an empty last part.
    /// </summary>
    public string[] SplitArguments(string text)
    {
        char current;
        List<string> parts = new List<string>();
        int start = 0;
        bool inQuotes = false;
        for (int index = 0; index < text.Length; index++)
        {
            current = text[index];
            if (current == afsh[0])
            {
                inQuotes = !inQuotes;
            }
            else if (!inQuotes && current == ArgumentSeparator())
            {
                parts.Add(text.Substring(start, index - start));
                start = index + 1;
            }
        }
        // The final segment is always added, so N separators outside quotes give N+1 parts and
        // empty text gives one empty part.
        parts.Add(text.Substring(start));
        string[] result = new string[parts.Count];
        parts.CopyTo(result);
        return result;
    }

    /// <summary>
    /// Returns display text for the cell through a label cached under afok. If none exists and the
    /// value starts with FormulaCharacter, one is built: Title holds the raw text, Caption the
    /// prepared formula and Subtitle the resolved result.
    /// </summary>
    private string ResolveCellValue(int row, int column, IFormulaEngine engine)
    {
        string text;
        bool parsed = false;
        double number;
        TextLabels label;
        object value;
        label = SymbolTable()[afok] as TextLabels;
        value = engine.GetCaculateValue(row, column);
        text = value != null ? value.ToString() : "";
        if (text.Length > 0 && text[0] == FormulaEngine.FormulaCharacter && label == null)
        {
            label = new TextLabels();
            label.Title = value.ToString();
            if (!GetRowNames().ContainsKey(afok))
            {
                GetRowNames().Add(afok, new Hashtable());
            }
            parsed = true;
            try
            {
                label.Caption = PrepareFormulaText(value.ToString());
            }
            catch (Exception e)
            {
                // During evaluation a preparation error becomes the returned text and no label is
                // stored. Otherwise the message goes into Subtitle and the label is cached.
                if (isEvaluating)
                {
                    text = e.Message;
                    label = null;
                }
                else
                {
                    label.Subtitle = e.Message;
                }
                parsed = false;
            }
            if (parsed)
            {
                label.Subtitle = ResolveReference(label.Caption);
            }
            if (label != null)
            {
                label.lowestSentinel = afog;
                SymbolTable().Add(afok, label);
            }
        }
        if (label != null)
        {
            // While evaluating, the Caption is resolved again on every call; otherwise the cached
            // Subtitle is reused.
            if (isEvaluating)
            {
                text = ResolveReference(label.Caption);
                label.Subtitle = text;
                label.lowestSentinel = afog;
            }
            else
            {
                text = label.Subtitle != null ? label.Subtitle : "";
            }
        }
        if (text == null)
        {
            text = "";
        }
        // Text ending in the RecordTableEnumerator.b("", 5) marker with a numeric body is divided
        // by 100, so a body of 25 gives 0.25.
        if (text.EndsWith(RecordTableEnumerator.b("", 5)) && double.TryParse(text.Substring(0, text.Length - 1), NumberStyles.Any, null, out number))
        {
            double percent = number / 100;
            text = percent.ToString();
        }
        return text;
    }

    public virtual string ParseCellToken(string token)
    {
        double number;
        string inner;
        double negated;
        ArrayList names;
        string result;
        if (IsBlank(token))
        {
            return "";
        }
        if (token[0] == afsh[0])
        {
            return token;
        }
        if (token[0] == '\u0092' || token[0] == 'q')
        {
            token = token.Replace('{', '(');
            token = token.Replace('}', ')');
            return ExpandFormulas(token);
        }
        // If the expanded remainder parses as a number, its negation is returned, so "4" gives
        // "-4". Otherwise the whole token is expanded.
        if (token.Length > 1 && token.Substring(0, 2) == RecordTableEnumerator.b("", 18))
        {
            token = token.Replace('{', '(');
            token = token.Replace('}', ')');
            inner = token.Substring(1);
            inner = ExpandFormulas(inner);
            negated = 0;
            if (!double.TryParse(inner, out negated))
            {
                return ExpandFormulas(token);
            }
            negated = -negated;
            return negated.ToString();
        }
        if (token.StartsWith(RecordTableEnumerator.b("", 18)))
        {
            token = RecordTableEnumerator.b("", 18) + token.Substring(3);
        }
        else if (token.StartsWith(RecordTableEnumerator.b("", 18)))
        {
            token = RecordTableEnumerator.b("", 18) + token.Substring(2);
        }
        // Every 'u' becomes '-' before the numeric test below.
        token = token.Replace('u', '-');
        if (!char.IsUpper(token[0]) && (char.IsDigit(token[0]) || token[0] == DecimalSeparator() || token[0] == '-' || token[0] == 'n'))
        {
            if (token[0] == 'n')
            {
                token = token.Substring(1);
            }
            // A leading 'n' has been removed already. During recalculation the token is returned
            // as written; otherwise the parsed number is formatted again, so "1e3" becomes "1000".
            if (double.TryParse(token, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out number))
            {
                if (IsRecalculating)
                {
                    return token;
                }
                return number.ToString();
            }
            if (token.StartsWith(TrueText) || token.StartsWith(FalseText))
            {
                return token;
            }
        }
        // Either an operator character or a non-uppercase first letter routes the token to
        // ParseFormula, unless it starts with '!'.
        if ((token.IndexOfAny(new char[] { '+', '-', '/', '*', ')', ')', '{' }) != -1 || !char.IsUpper(token[0])) && token[0] != '!')
        {
            token = token.Replace('{', '(');
            token = token.Replace('}', ')');
            token = ParseFormula(token);
            if (token.EndsWith(RecordTableEnumerator.b("", 18)) && double.TryParse(token.Substring(0, token.Length - 1), NumberStyles.Any, null, out number))
            {
                double percent = number / 100;
                token = percent.ToString();
            }
            if (token == RecordTableEnumerator.b("", 18))
            {
                return RecordTableEnumerator.b("", 18);
            }
            return ExpandFormulas(token);
        }
        // A token equal to afok is removed from its GetCellNames list and its key references
        // before the ArgumentException is thrown.
        if (token == afok)
        {
            names = (ArrayList)GetCellNames()[token];
            if (names != null && names.IndexOf(token) > -1)
            {
                names.Remove(token);
            }
            RemoveKeyReferences(afok);
            throw new ArgumentException(afpl[afot] + token);
        }
        result = ResolveFormula(token);
        if (token == TrueText || token == FalseText)
        {
            return result;
        }
        // Outside recalculation, a result that parses as a number once afsh is removed is
        // formatted again as a double. TrueText and FalseText tokens return earlier and skip this
        // and CollectDependencies.
        if (!IsRecalculating && result.Length > 0 && double.TryParse(result.Replace(afsh, ""), NumberStyles.Any, null, out number))
        {
            result = number.ToString();
        }
        CollectDependencies(token);
        return result;
    }
}
