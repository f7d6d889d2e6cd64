/*
 * Resolves cell references and formula text against the current calculation engine, possibly
 * across several sheets. The shared fields afps (current engine) and afok (current cell key) are
 * swapped in by ResolveFormula and EvaluateCell and restored after ResolveCellValue runs, so
 * nested lookups see their own context. OnValueChanged parses a formula once into a TextLabels
 * entry in SymbolTable, evaluates it, and writes the result back to the engine. When the result
 * changed, it recalculates dependants. When pendingCount is positive, FunctionTable holds interim
 * values and RecalculateCell repeats evaluation until results settle; NormalizeTokens and
 * ExpandExpression rewrite formula text.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions : IDisposable
{
    public string ResolveFormula(string A_0)
    {
        int num;
        int row;
        int column;
        IFormulaEngine engine;
        CalculationContext context;
        string str;
        string str2;

        // Boolean literal text is returned unchanged without any cell lookup.
        if (A_0 == this.TrueText || A_0 == this.FalseText)
        {
            return A_0;
        }
        // A '!' marks a sheet-qualified reference; the prefix up to and including the last '!' is
        // the key into enginesByName, e.g. "Data!C4" gives num 4 and key "Data!".
        num = A_0.LastIndexOf('!');
        // Kept so afps can be restored after the lookup, because the qualified branch retargets it
        // to another sheet's engine.
        engine = this.afps;
        context = GetCacheForEngine(this.afps);
        if (num > -1 && context.enginesByName != null)
        {
            this.afps = (IFormulaEngine)context.enginesByName[A_0.Substring(0, num + 1)];
            row = this.ParseIndexSuffix(A_0);
            column = this.ParseColumnIndex(A_0);
        }
        else
        {
            row = this.ParseIndexSuffix(A_0);
            column = this.ParseColumnIndex(A_0);
            // Unqualified references get the current sheet's name prepended, so afok matches the
            // sheet-qualified keys built by EvaluateCell and OnValueChanged.
            if (this.IsStateValid() && context.sheetNames != null)
            {
                A_0 = context.sheetNames[this.afps] + A_0;
            }
        }
        str = this.afok;
        this.afok = A_0;
        if (this.pendingCount > 0)
        {
            // The target key is already present in afos: the previous context is restored and a
            // FunctionTable value is returned instead of evaluating again. That value is seeded
            // first if no entry exists.
            if (this.afos.IndexOf(this.afok) > -1 && this.afov > 0)
            {
                // Restored here because this early return skips the restore at the end of the
                // method.
                this.afps = engine;
                this.afok = str;
                if (!this.FunctionTable().ContainsKey(this.afok))
                {
                    this.FunctionTable().Add(this.afok, RecordTableEnumerator.b("", 6));
                }
                return this.FunctionTable()[this.afok].ToString();
            }
            // In iterative mode, a value already stored for this cell is reused rather than
            // recomputed.
            if (this.FunctionTable().ContainsKey(this.afok) && this.afov > 0)
            {
                return this.FunctionTable()[this.afok].ToString();
            }
        }
        str2 = this.ResolveCellValue(row, column, this.afps);
        this.afps = engine;
        this.afok = str;
        return str2;
    }

    /// <summary>
    /// Evaluates the cell at row A_1, column A_2 of engine A_0. The key is the sheet name (if any),
    /// then the column name, then the row number. afps and afok are set for the call and restored
    /// afterwards.
    /// </summary>
    public string EvaluateCell(IFormulaEngine A_0, int A_1, int A_2)
    {
        CalculationContext context;
        string str;
        IFormulaEngine engine;
        string previous;
        string result;

        context = GetCacheForEngine(A_0);
        str = "";
        if (context.sheetNames != null)
        {
            str = context.sheetNames[A_0].ToString();
        }
        str = str + Bounds.ToColumnName(A_2) + A_1;
        engine = this.afps;
        previous = this.afok;
        this.afok = str;
        this.afps = A_0;
        result = this.ResolveCellValue(A_1, A_2, A_0);
        this.afps = engine;
        this.afok = previous;
        return result;
    }

    /// <summary>
    /// Unlike EvaluateCell, this leaves afps and afok untouched, so it evaluates within whatever
    /// context is already active.
    /// </summary>
    public string EvaluateCurrentCell(int A_0, int A_1)
    {
        return this.ResolveCellValue(A_0, A_1, this.afps);
    }

    internal void OnValueChanged(object A_0, ValueChangedEventArgs A_1)
    {
        IFormulaEngine engine;
        bool recalculate;
        CalculationContext context;
        string addr;
        TextLabels cell;
        bool parsed;

        // HasErrors also acts as a re-entry guard: it is set around SetCaculateValue below, so an
        // event raised during that write returns here at once.
        if (this.HasErrors)
        {
            return;
        }
        engine = A_0 as IFormulaEngine;
        this.afps = A_0 as IFormulaEngine;
        recalculate = true;
        context = GetCacheForEngine(engine);
        // Key is the column name plus the row, with the sheet name prefixed only when sheetCache
        // holds entries.
        addr = Bounds.ToColumnName(A_1.Column) + A_1.Row.ToString();
        if (context.sheetCache != null && context.sheetCache.Count > 0)
        {
            string sheetName = context.sheetNames[engine] as string;
            addr = sheetName + addr;
        }

        if (A_1.Value.Length > 0 && A_1.Value[0] == FormulaEngine.FormulaCharacter)
        {
            this.afok = addr;
            parsed = true;
            if (this.SymbolTable().ContainsKey(addr))
            {
                cell = this.SymbolTable()[addr] as TextLabels;
                // Reparsed only when the text differs from the stored Title or no parsed Caption
                // exists yet; otherwise the cached parse is reused.
                if (A_1.Value != cell.Title || cell.Caption == null)
                {
                    cell.Title = A_1.Value;
                    try
                    {
                        cell.Caption = this.PrepareFormulaText(A_1.Value);
                    }
                    catch (Exception ex)
                    {
                        // A parse failure stores the exception message as the cell's result and
                        // skips evaluation.
                        cell.Subtitle = ex.Message;
                        parsed = false;
                    }
                }
                if (parsed)
                {
                    string value = this.ResolveReference(cell.Caption);
                    // Dependants are recalculated only if the result changed, unless PreserveState
                    // forces it.
                    recalculate = value != cell.Subtitle || this.PreserveState;
                    cell.Subtitle = value;
                }
                cell.lowestSentinel = this.afog;
            }
            else
            {
                cell = new TextLabels();
                cell.Title = A_1.Value;
                // Ensures GetRowNames holds an entry for this key before the new formula is
                // evaluated.
                if (!this.GetRowNames().ContainsKey(addr))
                {
                    this.GetRowNames().Add(addr, new Hashtable());
                }
                try
                {
                    cell.Caption = this.PrepareFormulaText(A_1.Value);
                }
                catch (Exception ex)
                {
                    cell.Subtitle = ex.Message;
                    parsed = false;
                }
                if (parsed)
                {
                    cell.Subtitle = this.ResolveReference(cell.Caption);
                }
                cell.lowestSentinel = this.afog;
                if (this.SymbolTable().ContainsKey(addr))
                {
                    this.SymbolTable()[addr] = cell;
                }
                else
                {
                    this.SymbolTable().Add(addr, cell);
                }
            }

            // Iteration starts only if it is enabled, the parse succeeded, and the call is not
            // inside RecalculateCell (IsUpdating). It also requires that afok still names this
            // cell.
            if (this.pendingCount > 0 && parsed && !this.IsUpdating && addr == this.afok)
            {
                this.RecalculateCell(cell);
            }

            // The prior HasErrors value is saved and put back, so this write-back does not change
            // the flag seen by later events.
            bool hasErrors = this.HasErrors;
            this.HasErrors = true;
            engine.SetCaculateValue(cell.Subtitle, A_1.Row, A_1.Column);
            this.HasErrors = hasErrors;
        }
        else if (!this.IsSuspended && this.SymbolTable().ContainsKey(addr))
        {
            this.SymbolTable().Remove(addr);
            this.RemoveKeyReferences(addr);
        }

        // PendingCount is cleared before dependants are recalculated from this key.
        if (recalculate && this.GetCellNames().ContainsKey(addr))
        {
            this.PendingCount = 0;
            this.CalculateDependencies(addr);
        }
    }

    /// <summary>
    /// Runs three passes, one each for ArrayToken, RangeToken and afry. Each occurrence is checked
    /// with IsQuoteBalanced. It is replaced by afoo or afon only when digits or decimal separators
    /// come right before it and digits right after. Those preceding digits must not follow an
    /// uppercase letter. So in "1.5&lt;tok&gt;2" the token is replaced, but in "A1&lt;tok&gt;2" it
    /// is kept as part of a cell reference.
    /// </summary>
    private string NormalizeTokens(string A_0)
    {
        int start;
        int end;
        int index = 0;

        while ((index = A_0.IndexOf(this.ArrayToken, index)) > -1)
        {
            if (this.IsQuoteBalanced(A_0, index))
            {
                start = index;
                while (start > 0 && (char.IsDigit(A_0[start - 1]) || A_0[start - 1] == DecimalSeparator()))
                {
                    start--;
                }
                if (start != index && (start == 0 || !char.IsUpper(A_0[start - 1])))
                {
                    end = index + this.ArrayToken.Length;
                    while (end < A_0.Length && char.IsDigit(A_0[end]))
                    {
                        end++;
                    }
                    if (end != index + this.ArrayToken.Length)
                    {
                        A_0 = A_0.Substring(0, index) + this.afoo + A_0.Substring(index + this.ArrayToken.Length);
                    }
                }
            }
            // After a replacement index points at the substituted text, so the scan resumes one
            // character later.
            index++;
        }

        index = 0;
        while ((index = A_0.IndexOf(this.RangeToken, index)) > -1)
        {
            if (this.IsQuoteBalanced(A_0, index))
            {
                start = index;
                while (start > 0 && (char.IsDigit(A_0[start - 1]) || A_0[start - 1] == DecimalSeparator()))
                {
                    start--;
                }
                if (start != index && (start == 0 || !char.IsUpper(A_0[start - 1])))
                {
                    end = index + this.RangeToken.Length;
                    while (end < A_0.Length && char.IsDigit(A_0[end]))
                    {
                        end++;
                    }
                    if (end != index + this.RangeToken.Length)
                    {
                        A_0 = A_0.Substring(0, index) + this.afon + A_0.Substring(index + this.RangeToken.Length);
                    }
                }
            }
            index++;
        }

        index = 0;
        while ((index = A_0.IndexOf(this.afry, index)) > -1)
        {
            // Text starting with this marker character is returned unchanged from the third pass
            // onward.
            if (A_0[0] == '\u0092')
            {
                return A_0;
            }
            if (this.IsQuoteBalanced(A_0, index))
            {
                start = index;
                while (start > 0 && (char.IsDigit(A_0[start - 1]) || A_0[start - 1] == DecimalSeparator()))
                {
                    start--;
                }
                if (start != index && (start == 0 || !char.IsUpper(A_0[start - 1])))
                {
                    end = index + this.afry.Length;
                    while (end < A_0.Length && char.IsDigit(A_0[end]))
                    {
                        end++;
                    }
                    if (end != index + this.afry.Length && !char.IsUpper(A_0[start]))
                    {
                        A_0 = A_0.Substring(0, index) + this.afoo + A_0.Substring(index + this.afry.Length);
                    }
                }
            }
            index++;
        }
        return A_0;
    }

    /// <summary>
    /// Expands a construct that starts with the afrs prefix. In case-sensitive mode it applies a
    /// StringTransform from NameTable to the bracketed body, after first expanding nested afrs
    /// occurrences recursively. Otherwise it evaluates a condition and keeps one branch.
    /// </summary>
    private string ExpandExpression(string A_0)
    {
        int num = this.afrs.Length;
        int num2 = num + 1;
        double d = 0.0;

        if (this.IsCaseSensitive())
        {
            if (!this.ScanQuotedText(A_0, ref num))
            {
                return A_0;
            }
            num2 = num + 1;
            this.ScanBalancedSection(A_0, ref num2);
            if (num2 <= -1)
            {
                return A_0;
            }
            // The transform is looked up under the same string that later prefixes numeric
            // results; without it the text is left as is.
            StringTransform transform = (StringTransform)this.NameTable()[RecordTableEnumerator.b("", 16)];
            if (transform == null)
            {
                return A_0;
            }
            string text = A_0.Substring(this.afrs.Length, num2 - this.afrs.Length);
            int num3 = text.IndexOf(this.afrs);
            while (num3 > -1)
            {
                int num4 = this.FindTokenEnd(text.Substring(num3));
                if (num4 > -1)
                {
                    text = text.Substring(0, num3) + this.ExpandExpression(text.Substring(num3)) + text.Substring(num3 + num4 + 1);
                }
                num3 = text.IndexOf(this.afrs);
            }
            string result = transform(text);
            // Numeric results are written as their absolute value after that prefix, e.g. -4
            // becomes the prefix followed by "4".
            if (double.TryParse(result, out d))
            {
                if (d < 0.0)
                {
                    result = RecordTableEnumerator.b("", 16) + (-d).ToString();
                }
                else
                {
                    result = RecordTableEnumerator.b("", 16) + d.ToString();
                }
            }
            return result;
        }

        if (!this.ScanQuotedText(A_0, ref num))
        {
            return A_0;
        }
        num2 = num + 1;
        // If no end of the second section is found, ArgumentSeparator plus FalseText is inserted
        // before CloseBracketReplacement, so a missing else-branch yields FalseText.
        if (!this.ScanQuotedText(A_0, ref num2))
        {
            num2 = A_0.IndexOf(this.CloseBracketReplacement, num);
            if (num2 > -1)
            {
                A_0 = A_0.Substring(0, num2) + ArgumentSeparator() + this.FalseText + A_0.Substring(num2);
            }
        }
        string condition = this.ExpandFormulas(A_0.Substring(this.afrs.Length, num - this.afrs.Length));
        // The condition is true when it equals TrueText or parses to a nonzero number; "0" or any
        // other text selects the else-branch.
        if (condition == this.TrueText
            || (double.TryParse(condition, NumberStyles.Any, null, out d) && d != 0.0))
        {
            A_0 = A_0.Substring(num + 1, num2 - num - 1);
        }
        else
        {
            int num5 = num2 + 1;
            // If the else-branch bounds cannot be found, the whole text is kept unchanged.
            if (this.ScanBalancedSection(A_0, ref num5))
            {
                A_0 = A_0.Substring(num2 + 1, num5 - num2 - 1);
            }
        }
        if (double.TryParse(A_0, out d))
        {
            if (d < 0.0)
            {
                A_0 = RecordTableEnumerator.b("", 16) + (-d).ToString();
            }
            else
            {
                A_0 = RecordTableEnumerator.b("", 16) + d.ToString();
            }
        }
        return A_0;
    }

    /// <summary>
    /// Repeats evaluation of one cell until two successive numeric results pass IsWithinTolerance
    /// or the pass count reaches its limit. With pendingCount 3 at most two passes run (iteration 1
    /// and 2), and none if pendingCount is 1 or less.
    /// </summary>
    private void RecalculateCell(TextLabels A_0)
    {
        double previous = 0.0;
        double current = 0.0;
        int iteration = 1;
        bool first = true;

        // IsUpdating blocks OnValueChanged from starting a nested iteration while this loop runs.
        this.IsUpdating = true;
        while (iteration < this.pendingCount && (first || !this.IsWithinTolerance(current, previous)))
        {
            first = false;
            if (!this.FunctionTable().ContainsKey(this.afok))
            {
                this.FunctionTable().Add(this.afok, RecordTableEnumerator.b("", 8));
            }
            // The value from the previous pass is stored under afok first, so references back to
            // this cell read it instead of recursing. A fixed default is used when that value is
            // empty.
            this.FunctionTable()[this.afok] = A_0.Subtitle.Length == 0 ? RecordTableEnumerator.b("", 8) : A_0.Subtitle;
            A_0.Subtitle = this.ResolveReference(A_0.Caption);
            previous = current;
            // A non-numeric result leaves current at 0, so the tolerance check then compares
            // against 0.
            double.TryParse(A_0.Subtitle, NumberStyles.Any, null, out current);
            iteration++;
        }
        // The settled value is stored so later lookups in iterative mode return it from
        // FunctionTable.
        this.FunctionTable()[this.afok] = A_0.Subtitle.Length == 0 ? RecordTableEnumerator.b("", 8) : A_0.Subtitle;
        this.IsUpdating = false;
    }
}
