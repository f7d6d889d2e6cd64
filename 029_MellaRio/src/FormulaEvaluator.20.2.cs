/*
 * Turns cell references into values for a formula evaluator, and keeps per-cell formula results up
 * to date when an engine reports a change. Sheet-qualified references switch the shared
 * formulaEngine and CurrentKey to the target sheet, evaluate the cell, then put both back, so
 * nested evaluations must save and restore them in the same order. Change notifications parse the
 * formula, store its text, parsed form and result in a LabelSet keyed by cell, write the result
 * back to the engine and recalculate dependents. Two text helpers rewrite absolute-reference
 * tokens in numeric context and evaluate a prefixed two-branch conditional expression.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MellaRio;
using LanvoDex;



#pragma warning disable 1591, 0168



internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// Boolean literal text passes through unchanged. When the reference contains '!', everything
    /// up to and including the last '!' selects the sheet engine, e.g. "Sheet2!B3" gives index 6
    /// and key "Sheet2!". Otherwise the active sheet's prefix is added when HasFlaggedSheet()
    /// holds. During iterative calculation a key that is already pending is treated as a circular
    /// reference and answered from the function cache instead of being evaluated again.
    /// </summary>
    public string ResolveSheetReference(string A_0)
    {
        MellaRio.Calculation.IFormulaEngine iformulaEngine;
        string text;
        FormulaCache xI;
        string text2;
        int num;
        int num2;
        int num3;
        if (A_0 == trueText)
        {
            return A_0;
        }
        if (A_0 == falseText)
        {
            return A_0;
        }
        num = A_0.LastIndexOf('!');
        // Saved so the active engine can be restored after the target sheet has been evaluated.
        iformulaEngine = formulaEngine;
        xI = GetThreadContext(formulaEngine);
        if (num > -1 && xI.SheetEngines != null)
        {
            this.formulaEngine = (MellaRio.Calculation.IFormulaEngine)xI.SheetEngines[A_0.Substring(0, num + 1)];
            num2 = ParseIndex(A_0);
            num3 = ColumnLetterToNumber(A_0);
        }
        else
        {
            num2 = ParseIndex(A_0);
            num3 = ColumnLetterToNumber(A_0);
            if (HasFlaggedSheet() && xI.SheetPrefixes != null)
            {
                // Unqualified references are given the active sheet's prefix so their cache keys
                // match the sheet-qualified form.
                A_0 = xI.SheetPrefixes[formulaEngine] + A_0;
            }
        }
        text = CurrentKey;
        CurrentKey = A_0;
        if (IterationCount > 0)
        {
            // The key is already being evaluated in this iteration, so the engine and key are
            // restored before a cached value is returned rather than recursing.
            if (PendingKeys.IndexOf(CurrentKey) > -1 && PendingCount > 0)
            {
                this.formulaEngine = iformulaEngine;
                this.CurrentKey = text;
                if (!EnsureFunctionCache().ContainsKey(CurrentKey))
                {
                    // On the first circular visit the cache is seeded with a default value, so the
                    // lookup below always finds an entry.
                    EnsureFunctionCache().Add(CurrentKey, (MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13)));
                }
                return EnsureFunctionCache()[CurrentKey].ToString();
            }
            // Reuses a value already computed in this iteration.
            if (EnsureFunctionCache().ContainsKey(CurrentKey) && PendingCount > 0)
            {
                return EnsureFunctionCache()[CurrentKey].ToString();
            }
        }
        // Evaluates with the target sheet's engine, then restores the caller's engine and key
        // before returning.
        text2 = EvaluateReference(num2, num3, formulaEngine);
        this.formulaEngine = iformulaEngine;
        this.CurrentKey = text;
        return text2;
    }

    /// <summary>
    /// Builds the cell key from the sheet prefix (empty when there are no prefixes), the column
    /// label of A_2 and the row number A_1. While evaluating, it makes A_0 and that key current,
    /// then restores the previous engine and key.
    /// </summary>
    public string GetCellValue(MellaRio.Calculation.IFormulaEngine A_0, int A_1, int A_2)
    {
        FormulaCache xI;
        string text;
        MellaRio.Calculation.IFormulaEngine iformulaEngine;
        string text2;
        string result;
        xI = GetThreadContext(A_0);
        text = ((xI.SheetPrefixes != null) ? xI.SheetPrefixes[A_0].ToString() : "");
        text = text + GridBounds.ToColumnLabel(A_2) + A_1.ToString();
        iformulaEngine = formulaEngine;
        text2 = CurrentKey;
        CurrentKey = text;
        formulaEngine = A_0;
        result = EvaluateReference(A_1, A_2, A_0);
        formulaEngine = iformulaEngine;
        CurrentKey = text2;
        return result;
    }

    /// <summary>
    /// Evaluates with whatever engine is current and leaves CurrentKey unchanged.
    /// </summary>
    public string GetCellValue(int A_0, int A_1)
    {
        return EvaluateReference(A_0, A_1, formulaEngine);
    }

    /// <summary>
    /// A value beginning with the formula character is parsed and its result cached in a LabelSet
    /// holding the formula text (Primary), the parsed form (Tertiary) and the displayed value or
    /// error message (Secondary). A plain value replacing a stored formula drops that entry.
    /// Dependents are recalculated unless the formula's result is unchanged and UseBooleanValue is
    /// false.
    /// </summary>
    internal void OnValueChanged(object A_0, MellaRio.Calculation.ValueChangedEventArgs A_1)
    {
        MellaRio.Calculation.IFormulaEngine iformulaEngine;
        bool recalc;
        FormulaCache xI;
        string text;
        LabelSet xI2;
        bool flag;
        string text2;
        bool calculating;
        // Set while this handler writes a computed value back to the engine, so the resulting
        // change notification is ignored instead of re-entering.
        if (IsCalculating2)
        {
            return;
        }
        iformulaEngine = A_0 as MellaRio.Calculation.IFormulaEngine;
        formulaEngine = A_0 as MellaRio.Calculation.IFormulaEngine;
        recalc = true;
        xI = GetThreadContext(iformulaEngine);
        text = GridBounds.ToColumnLabel(A_1.Column) + A_1.Row.ToString();
        if (xI.Sheets != null && xI.Sheets.Count > 0)
        {
            // In multi-sheet mode the key is sheet-qualified, matching the keys built by
            // ResolveSheetReference.
            text = (xI.SheetPrefixes[iformulaEngine] as string) + text;
        }
        if (A_1.Value.Length > 0 && A_1.Value[0] == MellaRio.Calculation.FormulaEngine.FormulaCharacter)
        {
            CurrentKey = text;
            flag = true;
            if (GetNameTable().ContainsKey(text))
            {
                xI2 = GetNameTable()[text] as LabelSet;
                // The formula is parsed again only when its text changed or no parsed form is
                // stored yet.
                if (A_1.Value != xI2.Primary() || xI2.Tertiary() == null)
                {
                    xI2.Primary(A_1.Value);
                    try
                    {
                        xI2.Tertiary(ParseFormulaOperand(A_1.Value));
                    }
                    catch (Exception ex)
                    {
                        // A parse error becomes the displayed value, and the cleared flag skips
                        // evaluation.
                        xI2.Secondary(ex.Message);
                        flag = false;
                    }
                }
                if (flag)
                {
                    text2 = LookupCachedValue(xI2.Tertiary());
                    // An unchanged result suppresses dependent recalculation unless
                    // UseBooleanValue is set.
                    recalc = (text2 != xI2.Secondary()) ? true : UseBooleanValue;
                    xI2.Secondary(text2);
                }
                xI2.SentinelValue = DefaultIndex;
            }
            else
            {
                xI2 = new LabelSet();
                xI2.Primary(A_1.Value);
                if (!NameCache().ContainsKey(text))
                {
                    // Makes sure a new formula cell has an entry in the name cache before its
                    // first evaluation.
                    NameCache().Add(text, (new Hashtable()));
                }
                try
                {
                    xI2.Tertiary(ParseFormulaOperand(A_1.Value));
                }
                catch (Exception ex2)
                {
                    xI2.Secondary(ex2.Message);
                    flag = false;
                }
                if (flag)
                {
                    xI2.Secondary(LookupCachedValue(xI2.Tertiary()));
                }
                xI2.SentinelValue = DefaultIndex;
                if (!GetNameTable().ContainsKey(text))
                {
                    GetNameTable().Add(text, xI2);
                }
                else
                {
                    GetNameTable()[text] = xI2;
                }
            }
            // Style is applied only during iteration, after a successful evaluation, when
            // SkipRecalc is false, and only if evaluation left CurrentKey on this cell.
            if (IterationCount > 0 && flag && !SkipRecalc && text == CurrentKey)
            {
                ApplyCellStyle(xI2);
            }
            // The previous flag is restored rather than cleared, so an enclosing calculation keeps
            // its own state.
            calculating = IsCalculating2;
            IsCalculating2 = true;
            iformulaEngine.SetCaculateValue(xI2.Secondary(), A_1.Row, A_1.Column);
            IsCalculating2 = calculating;
        }
        else if (!IsSuspended && GetNameTable().ContainsKey(text))
        {
            GetNameTable().Remove(text);
            InvalidateKey(text);
        }
        if (recalc && CellCache().ContainsKey(text))
        {
            // Depth restarts at zero for each recalculation triggered by a change.
            RecalcDepth = 0;
            RecalculateSheet(text);
        }
    }

    /// <summary>
    /// Runs three passes, one per token. Each replaces an occurrence outside quotes with an escape
    /// character only when it sits between digits, with at least one digit or decimal separator
    /// directly before it that is not preceded by an uppercase letter, and at least one digit
    /// directly after it. The uppercase check leaves cell references such as a column letter
    /// followed by a row number untouched. The row and column tokens become EscapeCharRight and the
    /// sheet separator becomes EscapeCharLeft.
    /// </summary>
    private string StripAbsoluteMarkers(string A_0)
    {
        int num;
        int num2;
        int num3;
        num = 0;
        while ((num = A_0.IndexOf(AbsoluteRowToken, num)) > -1)
        {
            if (IsIndexOutsideQuotes(A_0, num))
            {
                num2 = num;
                while (num2 > 0 && (char.IsDigit(A_0[num2 - 1]) || A_0[num2 - 1] == GetDecimalSeparator()))
                {
                    num2--;
                }
                if (num2 != num && (num2 == 0 || !char.IsUpper(A_0[num2 - 1])))
                {
                    num3 = num + AbsoluteRowToken.Length;
                    while (num3 < A_0.Length && char.IsDigit(A_0[num3]))
                    {
                        num3++;
                    }
                    if (num3 != num + AbsoluteRowToken.Length)
                    {
                        A_0 = A_0.Substring(0, num) + EscapeCharRight + A_0.Substring(num + AbsoluteRowToken.Length);
                    }
                }
            }
            // Advancing by one after each match, even after a replacement, keeps the search moving
            // forward along the string.
            num++;
        }
        num = 0;
        while ((num = A_0.IndexOf(SheetSeparatorToken, num)) > -1)
        {
            if (IsIndexOutsideQuotes(A_0, num))
            {
                num2 = num;
                while (num2 > 0 && (char.IsDigit(A_0[num2 - 1]) || A_0[num2 - 1] == GetDecimalSeparator()))
                {
                    num2--;
                }
                if (num2 != num && (num2 == 0 || !char.IsUpper(A_0[num2 - 1])))
                {
                    num3 = num + SheetSeparatorToken.Length;
                    while (num3 < A_0.Length && char.IsDigit(A_0[num3]))
                    {
                        num3++;
                    }
                    if (num3 != num + SheetSeparatorToken.Length)
                    {
                        A_0 = A_0.Substring(0, num) + EscapeCharLeft + A_0.Substring(num + SheetSeparatorToken.Length);
                    }
                }
            }
            num++;
        }
        num = 0;
        while ((num = A_0.IndexOf(AbsoluteColumnToken, num)) > -1)
        {
            if (A_0[0] == 146)
            {
                break;
            }
            if (IsIndexOutsideQuotes(A_0, num))
            {
                num2 = num;
                while (num2 > 0 && (char.IsDigit(A_0[num2 - 1]) || A_0[num2 - 1] == GetDecimalSeparator()))
                {
                    num2--;
                }
                if (num2 != num && (num2 == 0 || !char.IsUpper(A_0[num2 - 1])))
                {
                    num3 = num + AbsoluteColumnToken.Length;
                    while (num3 < A_0.Length && char.IsDigit(A_0[num3]))
                    {
                        num3++;
                    }
                    if (num3 != num + AbsoluteColumnToken.Length && (num2 == -1 || !char.IsUpper(A_0[num2])))
                    {
                        A_0 = A_0.Substring(0, num) + EscapeCharRight + A_0.Substring(num + AbsoluteColumnToken.Length);
                    }
                }
            }
            num++;
        }
        return A_0;
    }

    /// <summary>
    /// In the frozen state the expression body goes to a handler looked up in the name definitions.
    /// Otherwise the text after ExpressionPrefix is read as a condition group followed by a true
    /// branch and an optional false branch, and the chosen branch is returned. A numeric result is
    /// returned as the string from the same lookup followed by the number's absolute value.
    /// </summary>
    private string EvaluateEmbeddedFormula(string A_0)
    {
        int val;
        int num2;
        int num4;
        int num3;
        int num5;
        double num;
        string text;
        string text2;
        string text3;
        HandlerCallback callback;
        val = ExpressionPrefix.Length;
        num2 = val + 1;
        num = 0;
        if (IsFrozen())
        {
            // Moves val to the end of the balanced group; if no balanced group is found, the input
            // is returned unchanged.
            if (!this.ScanBalancedGroup(A_0, ref val))
            {
                return A_0;
            }
            num2 = val + 1;
            // Moves num2 to the end of the quoted section; a value of -1 means it was not found.
            this.ScanQuotedSection(A_0, ref num2);
            if (num2 <= -1)
            {
                return A_0;
            }
            callback = (HandlerCallback)GetNameDefinitions()[MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17)];
            if (callback == null)
            {
                return A_0;
            }
            text3 = A_0.Substring(ExpressionPrefix.Length, num2 - ExpressionPrefix.Length);
            num3 = text3.IndexOf(ExpressionPrefix);
            // Nested prefixed expressions are evaluated first and spliced back in, and the text is
            // searched again until none remain.
            while (num3 > -1)
            {
                num5 = FindArgumentSeparator(text3.Substring(num3));
                if (num5 > -1)
                {
                    text3 = text3.Substring(0, num3) + this.EvaluateEmbeddedFormula(text3.Substring(num3)) + text3.Substring(num3 + num5 + 1);
                }
                num3 = text3.IndexOf(ExpressionPrefix);
            }
            text2 = callback(text3);
            if (double.TryParse(text2, out num))
            {
                if (num < 0)
                {
                    text2 = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17) + (-num).ToString();
                }
                else
                {
                    text2 = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17) + num.ToString();
                }
            }
            A_0 = text2;
            return A_0;
        }
        if (!this.ScanBalancedGroup(A_0, ref val))
        {
            return A_0;
        }
        num2 = val + 1;
        // With no balanced true-branch group, a list separator and the false literal are inserted
        // at the first SeparatorChar after the condition, so an explicit false branch exists.
        if (!this.ScanBalancedGroup(A_0, ref num2))
        {
            num2 = A_0.IndexOf(SeparatorChar, val);
            if (num2 > -1)
            {
                A_0 = A_0.Substring(0, num2) + GetListSeparator() + falseText + A_0.Substring(num2);
            }
        }
        text = ParseFormula(A_0.Substring(ExpressionPrefix.Length, val - ExpressionPrefix.Length));
        // The condition counts as true for the true literal or any nonzero number, e.g. "2.5" is
        // true and "0" is false.
        if (text == trueText || (double.TryParse(text, System.Globalization.NumberStyles.Any, null, out num) && num != 0))
        {
            A_0 = A_0.Substring(val + 1, num2 - val - 1);
        }
        else
        {
            num4 = num2 + 1;
            // If the false branch cannot be scanned, A_0 keeps the whole expression.
            if (this.ScanQuotedSection(A_0, ref num4))
            {
                A_0 = A_0.Substring(num2 + 1, num4 - num2 - 1);
            }
        }
        // Non-numeric branch text is returned as it is.
        if (!double.TryParse(A_0, out num))
        {
            return A_0;
        }
        if (num < 0)
        {
            A_0 = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17) + (-num).ToString();
        }
        else
        {
            A_0 = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17) + num.ToString();
        }
        return A_0;
    }
}
