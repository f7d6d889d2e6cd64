/*
 * Evaluates and recalculates spreadsheet formulas. It pops numeric and string operands from an
 * evaluation stack, rewrites sheet aliases and sheet names in formula text into sheet keys, and
 * writes computed values back into cells. CalculateReference and StoreCellValue switch the active
 * engine jpq, and CurrentKey, to the sheet that owns a key, then put them back before returning.
 * RecalculateSheet walks the dependent lists in CellCache recursively, using jra as a visited set
 * and joy as a nesting counter that together bound each top-level pass.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// Pearson correlation over the first count elements, in two passes: first the means, then the
    /// centred cross and squared sums. For example, x = {1,2,3} and y = {2,4,6} give sumXY = 4,
    /// sumXX = 2 and sumYY = 8, so the result is 4/√16 = 1. A count of zero or a constant series
    /// leaves 0/0 and returns NaN.
    /// </summary>
    private double CorrelationCoefficient(double[] x, double[] y, int count)
    {
        double meanX = 0d;
        double meanY = 0d;
        for (int i = 0; i < count; i++)
        {
            meanX += x[i];
            meanY += y[i];
        }
        meanX /= count;
        meanY /= count;

        double sumXY = 0d;
        double sumXX = 0d;
        double sumYY = 0d;
        for (int i = 0; i < count; i++)
        {
            double dx = x[i] - meanX;
            double dy = y[i] - meanY;
            sumXY += dx * dy;
            sumXX += dx * dx;
            sumYY += dy * dy;
        }
        return sumXY / Math.Sqrt(sumXX * sumYY);
    }

    /// <summary>
    /// Replaces each span that opens with jrp and closes at the next jro with the jss entry for the
    /// lower-cased, trimmed text between them. After each substitution it searches again from the
    /// start of the formula. It returns an empty string when a closing delimiter is missing or an
    /// alias has no entry, rather than a partly expanded formula.
    /// </summary>
    public string ExpandSheetAliases(string formula)
    {
        int start = formula.IndexOf(jrp);
        while (start > -1)
        {
            int end = formula.IndexOf(jro, start);
            if (end <= -1)
            {
                return "";
            }
            // start + 1 skips the opening delimiter, and the length end - start - 1 stops just
            // before the closing one.
            string alias = formula.Substring(start + 1, end - start - 1).ToLower().Trim();
            object replacement = jss[alias];
            if (replacement == null)
            {
                return "";
            }
            alias = replacement.ToString();
            string rest = "";
            if (end < formula.Length - 1)
            {
                rest = formula.Substring(end + 1);
            }
            if (start > 0)
            {
                formula = formula.Substring(0, start) + alias + rest;
            }
            else
            {
                formula = alias + rest;
            }
            start = formula.IndexOf(jrp);
        }
        return formula;
    }

    /// <summary>
    /// Pops one operand and turns it into a double. Empty text, text starting with CellsColor.b("",
    /// 0), and jpg give 0, while jsk gives 1. Numeric text is parsed with NumberStyles.Any in the
    /// current culture, and when jsn is set, date-like text becomes its serial number.
    /// </summary>
    private double PopNumber(Stack stack)
    {
        object value = stack.Pop();
        if (value != null)
        {
            // jsf is removed first, so every comparison and the parse below see the text without
            // it.
            string text = value.ToString().Replace(jsf, "");
            if (text.StartsWith(CellsColor.b("", 0)))
            {
                return 0d;
            }
            if (text.Length == 0)
            {
                return 0d;
            }
            if (text == jsk)
            {
                return 1d;
            }
            if (text == jpg)
            {
                return 0d;
            }
            double number;
            if (double.TryParse(text, NumberStyles.Any, null, out number))
            {
                return number;
            }
            // This is reached only for text that is not numeric; with jsn set, text that is not a
            // date gives 0 instead of falling through to NaN.
            if (jsn)
            {
                DateTime date;
                if (!TryParseDate(value, out date))
                {
                    return 0d;
                }
                return ToSerialNumber(date);
            }
        }
        // With AutoCalcEnabled set, any value still unconverted gives 0; otherwise a null or empty
        // operand gives 0 and other text gives NaN.
        if (jtb)
        {
            return 0d;
        }
        if (value == null || value.ToString().Length <= 0)
        {
            return 0d;
        }
        return double.NaN;
    }

    public bool AutoCalcEnabled
    {
        get { return jtb; }
        set { jtb = value; }
    }

    /// <summary>
    /// Pops one operand as text. Null counts as an empty string, and when jsn is set a date-like
    /// value becomes its serial number in default formatting. Everything else goes through
    /// UnwrapDelimiters.
    /// </summary>
    private string PopString(Stack stack)
    {
        object value = stack.Pop();
        if (value == null)
        {
            value = "";
        }
        DateTime date;
        if (jsn && TryParseDate(value, out date))
        {
            double serial = ToSerialNumber(date);
            return serial.ToString();
        }
        return UnwrapDelimiters(value.ToString());
    }

    /// <summary>
    /// Reads upper-case letters and then digits from position, moving position past what it
    /// consumes. When jsb is set and a ':' follows, it also takes the colon, an optional sheet part
    /// starting with '!', and a second letters-and-digits cell, then passes the range to
    /// FormatCellRange. For example, "A1:B2" read from 0 gives the token "A1:B2" and leaves
    /// position at 5. Any pending prefix is put in front of the token and then cleared, so it
    /// applies to one reference only.
    /// </summary>
    private string ReadCellReference(ref string text, ref int position, ref string prefix)
    {
        string token = "";
        while (position < text.Length && char.IsUpper(text[position]))
        {
            token = token + text[position];
            position++;
        }
        while (position < text.Length && char.IsDigit(text[position]))
        {
            token = token + text[position];
            position++;
        }
        if (!jsb || position >= text.Length || text[position] != ':')
        {
            token = prefix + token;
            prefix = "";
            return token;
        }

        token = token + text[position];
        position++;
        if (position < text.Length && text[position] == '!')
        {
            token = token + text[position];
            position++;
            while (position < text.Length && text[position] != '!')
            {
                token = token + text[position];
                position++;
            }
        }
        while (position < text.Length && char.IsUpper(text[position]))
        {
            token = token + text[position];
            position++;
        }
        while (position < text.Length && char.IsDigit(text[position]))
        {
            token = token + text[position];
            position++;
        }
        token = prefix + token;
        prefix = "";
        return FormatCellRange(token);
    }

    public string CalculateReference(string reference)
    {
        jpt = true;
        IFormulaEngine savedEngine = jpq;
        string savedKey = CurrentKey;
        FormulaCache cache = GetThreadContext(jpq);
        string key = reference.ToUpper();
        int separator = key.IndexOf('!');
        if (separator == -1 && CurrentKey != string.Empty)
        {
            // The search starts at index 1 to skip a leading '!'. For CurrentKey "!2!C5",
            // separator is 2 and the sheet prefix is "!2!".
            separator = CurrentKey.IndexOf('!', 1);
            if (separator > -1 && cache.kcb != null)
            {
                key = string.Concat(CurrentKey.Substring(0, separator + 1), key);
                jpq = (IFormulaEngine)cache.kcb[CurrentKey.Substring(0, separator + 1)];
            }
        }
        else if (separator > 0 && cache.kca != null && cache.kcb != null)
        {
            // cache.kca maps the sheet name before '!' to its sheet key. That key replaces the
            // name, and CurrentKey takes the qualified key while the reference is evaluated.
            string sheetKey = cache.kca[key.Substring(0, separator)] as string;
            key = string.Concat(sheetKey, key.Substring(separator + 1));
            jpq = (IFormulaEngine)cache.kcb[sheetKey];
            CurrentKey = key;
        }

        IncrementVersion();
        string result;
        // Keys found in NameCache or the name table are recalculated through their dependents,
        // with jqy cleared before and after that run. Any other key is resolved and written
        // straight into the engine.
        if (NameCache.ContainsKey(key) || GetNameTable().ContainsKey(key))
        {
            jqy.Clear();
            RecalculateDependents(key);
            jqy.Clear();
            result = ResolveSheetReference(key);
        }
        else
        {
            result = ResolveSheetReference(key);
            bool wasCalculating = IsCalculating2;
            // IsCalculating2 stays true around the write and is then restored, so a nested call
            // leaves its caller's setting unchanged.
            IsCalculating2 = true;
            int row = ParseIndex(key);
            int column = ColumnLetterToNumber(key);
            if (GetIsParsed())
            {
                string delimited = ExtractDelimited(reference);
                // With no delimited part in reference, the value written is the Primary of the
                // LabelSet stored under CellsColor.b("", 1), GetCellInt(jpq) and CellsColor.b("",
                // 1) followed by key. Otherwise the freshly resolved result is written.
                if (delimited.Equals(string.Empty))
                {
                    string nameKey = CellsColor.b("", 1) + GetCellInt(jpq) + CellsColor.b("", 1);
                    LabelSet label = GetNameTable()[nameKey + key] as LabelSet;
                    jpq.SetCaculateValue(label.Primary, row, column);
                }
                else
                {
                    jpq.SetCaculateValue(result, row, column);
                }
            }
            else
            {
                jpq.SetCaculateValue(result, row, column);
            }
            IsCalculating2 = wasCalculating;
        }

        jpq = savedEngine;
        CurrentKey = savedKey;
        jpt = false;
        return result;
    }

    /// <summary>
    /// Recalculates one cell given by sheet index, row and column. The key is "!" + index + "!" +
    /// ToColumnLabel(column) + row, so sheet 1, row 5 gives "!1!" + label + "5". It follows the
    /// same split as CalculateReference but returns nothing.
    /// </summary>
    public void StoreCellValue(int sheetIndex, int row, int column)
    {
        IFormulaEngine savedEngine = jpq;
        FormulaCache cache = GetThreadContext(jpq);
        string sheetKey = "!" + sheetIndex.ToString() + "!";
        jpq = cache.kcb[sheetKey] as IFormulaEngine;
        jpt = true;
        string key = string.Concat(sheetKey, GridBounds.ToColumnLabel(column), row.ToString());
        IncrementVersion();
        if (NameCache.ContainsKey(key) || GetNameTable().ContainsKey(key))
        {
            jqy.Clear();
            RecalculateDependents(key);
            jqy.Clear();
        }
        else
        {
            string value = ResolveSheetReference(key);
            bool wasCalculating = IsCalculating2;
            IsCalculating2 = true;
            jpq.SetCaculateValue(value, row, column);
            IsCalculating2 = wasCalculating;
        }
        jpq = savedEngine;
        jpt = false;
    }

    /// <summary>
    /// Rewrites each name from GetSortedKeys into its sheet key from cache.kca. It prefers the
    /// pattern wrapped in CellsColor.b("", 16) and falls back to the bare NAME! form when that is
    /// absent. Each inserted key has its '!' swapped for jsd, so later patterns cannot match inside
    /// it. The final Replace turns every jsd in the formula back into '!'.
    /// </summary>
    public void ReplaceSheetNames(ref string formula)
    {
        FormulaCache cache = GetThreadContext(jpq);
        if (GetHasErrors())
        {
            ExpandRange(ref formula, cache);
        }
        if (GetSortedKeys() != null)
        {
            foreach (string sheetName in GetSortedKeys())
            {
                string sheetKey = (string)cache.kca[sheetName];
                sheetKey = sheetKey.Replace('!', jsd);
                string pattern = CellsColor.b("", 16) + sheetName.ToUpper() + CellsColor.b("", 16) + "!";
                if (formula.IndexOf(pattern) == -1)
                {
                    pattern = sheetName.ToUpper() + "!";
                }
                formula = formula.Replace(pattern, sheetKey);
            }
        }
        formula = formula.Replace(jsd, '!');
    }

    /// <summary>
    /// Writes every cell in bounds back with its own current value, using Left..Right as the first
    /// index and Top..Bottom as the second, both inclusive. jpv is set while the loop runs.
    /// </summary>
    internal void FillRange(GridBounds bounds, IFormulaEngine engine)
    {
        jpv = true;
        for (int i = bounds.Left; i <= bounds.Right; i++)
        {
            for (int j = bounds.Top; j <= bounds.Bottom; j++)
            {
                engine.SetCaculateValue(engine.GetCaculateValue(i, j), i, j);
            }
        }
        jpv = false;
    }

    /// <summary>
    /// Writes a fresh value into each cell listed in CellCache under cellKey, then recurses into
    /// each listed cell not yet in jra. joy counts nesting: jra is cleared on entry at depth 0 and
    /// again when the outermost call unwinds. It returns at once while IsCalculating3 is set or
    /// when cellKey has no list.
    /// </summary>
    public void RecalculateSheet(string cellKey)
    {
        if (IsCalculating3)
        {
            return;
        }
        if (joy == 0)
        {
            jra.Clear();
        }
        if (!CellCache.ContainsKey(cellKey) || CellCache[cellKey] == null)
        {
            return;
        }
        joy++;
        try
        {
            FormulaCache cache = GetThreadContext(jpq);
            ArrayList dependents = (ArrayList)CellCache[cellKey];
            bool wasRecalculating = jqj;
            jqj = true;
            foreach (object item in dependents)
            {
                string dependentKey = item as string;
                if (dependentKey == null)
                {
                    continue;
                }
                IFormulaEngine savedEngine = jpq;
                string sheetKey = ExtractDelimited(dependentKey);
                if (sheetKey.Length > 0)
                {
                    jpq = cache.kcb[sheetKey] as IFormulaEngine;
                }
                int row = ParseIndex(dependentKey);
                int column = ColumnLetterToNumber(dependentKey);
                LabelSet label = GetNameTable()[dependentKey] as LabelSet;
                if (label != null)
                {
                    string savedKey = CurrentKey;
                    CurrentKey = dependentKey;
                    // The cached Secondary is reused only when AutoRecalc is off, the label
                    // already carries the current joe, and Secondary is not empty. Otherwise it is
                    // recomputed from Tertiary with CurrentKey set to the dependent.
                    if (AutoRecalc || label.SentinelValue != joe || label.Secondary.Length == 0)
                    {
                        label.Secondary = LookupCachedValue(label.Tertiary);
                    }
                    label.SentinelValue = joe;
                    CurrentKey = savedKey;
                    bool wasCalculating = IsCalculating2;
                    IsCalculating2 = true;
                    jpq.SetCaculateValue(label.Secondary, row, column);
                    IsCalculating2 = wasCalculating;
                    // Marking a cell before recursing bounds cycles. If A and B depend on each
                    // other, the nested call on A finds B already marked and stops.
                    if (!jra.ContainsKey(dependentKey))
                    {
                        jra.Add(dependentKey, 0);
                        RecalculateSheet(dependentKey);
                    }
                }
                jpq = savedEngine;
            }
            jqj = wasRecalculating;
        }
        finally
        {
            // cellKey is marked on exit, so a later dependent in the same pass that lists it is
            // not recursed into again.
            if (!jra.ContainsKey(cellKey))
            {
                jra.Add(cellKey, 0);
            }
            joy--;
            if (joy == 0)
            {
                jra.Clear();
            }
        }
    }

    /// <summary>
    /// Calls RecalculateSheet for each cell in bounds with the key ToColumnLabel(j) + i, so i
    /// (Left..Right) gives the row number and j (Top..Bottom) the column label. Setting joy to 0
    /// before each call makes each cell start a fresh pass with jra cleared.
    /// </summary>
    internal void RecalculateRange(GridBounds bounds)
    {
        for (int i = bounds.Left; i <= bounds.Right; i++)
        {
            for (int j = bounds.Top; j <= bounds.Bottom; j++)
            {
                string key = GridBounds.ToColumnLabel(j) + i.ToString();
                joy = 0;
                RecalculateSheet(key);
            }
        }
    }
}
