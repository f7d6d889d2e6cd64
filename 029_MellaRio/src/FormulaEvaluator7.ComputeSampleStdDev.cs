/*
 * Computes sample and population standard deviation, a numeric sum over arguments, and a family of
 * criteria-driven lookups for formula nodes. Each method walks the node's children in order and
 * resolves each one through ResolveValue against the current cell. The first ErrorValue2 met is
 * returned at once, so later arguments are never evaluated. The criteria method turns its criteria
 * argument into operator/operand pairs through CriteriaEvaluator.SplitCriteria and hands them to
 * FormulaEvaluator6, which does the matching and aggregation.
 */
using System;
using System.Text.RegularExpressions;
internal partial class FormulaEvaluator7
{
    /// <summary>
    /// Single pass: c holds the running sum, b the sum of squares and d the count, and the result
    /// is sqrt((n·Σx² − (Σx)²)/(n(n−1))). For 2, 4, 6 this gives d=3, c=12 and b=56, so (168−144)/6
    /// = 4 and the result is 2. Non-numeric scalars are ignored. An array value contributes only
    /// the doubles inside its nested arrays; a double sitting directly in the outer array is
    /// skipped.
    /// </summary>
    private object ComputeSampleStdDev(DocumentNode A_0, Cell A_1)
    {
        double a = 0.0, b = 0.0, c = 0.0;
        int d = 0;
        for (int g = 0; g < A_0.Children().Count; g++)
        {
            DocumentNode i = (DocumentNode)A_0.Children()[g];
            object e = ResolveValue(i, A_1);
            if ((e is ErrorValue2) == true)
            {
                return e;
            }
            if ((e is double) == true)
            {
                double l = (double)e;
                c += l;
                b += l * l;
                d += 1;
            }
            else if ((e is Array) == true)
            {
                foreach (object o in (Array)e)
                {
                    if ((o is Array) == true)
                    {
                        foreach (object s in (Array)o)
                        {
                            if ((s is double) == true)
                            {
                                double t = (double)s;
                                c += t;
                                b += t * t;
                                d += 1;
                            }
                        }
                    }
                }
            }
        }
        // A single value would make d−1 zero in the denominator, so one or no numbers yields the
        // division error instead.
        if (d < 2)
            return ErrorValue2.DivisionByZero;
        a = Math.Sqrt((d * b - (c * c)) / ((double)d * (d - 1)));
        return a;
    }
    /// <summary>
    /// Same accumulation as the sample version, but the denominator is n² rather than n(n−1). For
    /// 2, 4, 6 this gives 24/9, so the result is about 1.633.
    /// </summary>
    private object ComputePopulationStdDev(DocumentNode A_0, Cell A_1)
    {
        double a = 0.0, b = 0.0, c = 0.0;
        int d = 0;
        for (int g = 0; g < A_0.Children().Count; g++)
        {
            DocumentNode i = (DocumentNode)A_0.Children()[g];
            object e = ResolveValue(i, A_1);
            if ((e is ErrorValue2) == true)
            {
                return e;
            }
            if ((e is double) == true)
            {
                double l = (double)e;
                c += l;
                b += l * l;
                d += 1;
            }
            else if ((e is Array) == true)
            {
                foreach (object o in (Array)e)
                {
                    if ((o is Array) == true)
                    {
                        foreach (object s in (Array)o)
                        {
                            if ((s is double) == true)
                            {
                                double t = (double)s;
                                c += t;
                                b += t * t;
                                d += 1;
                            }
                        }
                    }
                }
            }
        }
        // With no numeric values at all, n² is zero, so the division error is returned.
        if (d < 1)
            return ErrorValue2.DivisionByZero;
        a = Math.Sqrt((d * b - (c * c)) / ((double)d * d));
        return a;
    }
    /// <summary>
    /// Looks up the sheet by the anchor's SheetIndex and passes the anchor's first and last row and
    /// column as the bounds for ResolveRangeValue.
    /// </summary>
    private object EvaluateReference(DocumentNode A_0, CellAnchor A_1, Cell A_2)
    {
        return ResolveRangeValue(A_0, Context.Sheets().GetSheet(A_1.SheetIndex), A_2, A_1.Range.FirstRow, A_1.Range.FirstColumn, A_1.Range.LastRow, A_1.Range.LastColumn);
    }
    /// <summary>
    /// Sums every argument. Null results are skipped and errors are returned immediately. Cell
    /// anchors are expanded into their range values first. The flag e, which starts true, is passed
    /// to CoerceToNumber as its third argument.
    /// </summary>
    private object EvaluateAggregate2(DocumentNode A_0, Cell A_1)
    {
        double a = 0.0;
        for (int c = 0; c < A_0.Children().Count; c++)
        {
            DocumentNode d = (DocumentNode)A_0.Children()[c];
            object b = ResolveValue(d, A_1);
            if (b == null)
            {
                continue;
            }
            if ((b is ErrorValue2) == true)
            {
                return b;
            }
            bool e = true;
            if ((b is CellAnchor) == true)
            {
                CellAnchor g = (CellAnchor)b;
                b = EvaluateReference(A_0, g, A_1);
            }
            else if (d.Payload() != null)
            {
                // e is cleared when an operator child's first payload byte is neither 16 nor 17.
                // For any other child kind, it is cleared when that byte is 11, 23, 29, 33 or 34.
                if (d.Kind() == OperandKind2.Operator)
                {
                    byte t = d.Payload()[0];
                    if (t != 16 && t != 17)
                        e = false;
                }
                else
                {
                    byte w = d.Payload()[0];
                    if (w == 11 || w == 23 || w == 29 || w == 33 || w == 34)
                        e = false;
                }
            }
            // Jagged results are summed cell by cell, and null rows and null cells are skipped.
            // For rows {1, null} and {2} the sum is 3. An error found in a cell, or produced by
            // coercing it, ends the whole sum.
            if ((b is object[][]) == true)
            {
                object[][] i = (object[][])b;
                for (int l = 0; l < i.Length; l++)
                {
                    object[] n = i[l];
                    if (n == null)
                    {
                        continue;
                    }
                    for (int o = 0; o < n.Length; o++)
                    {
                        if (n[o] == null)
                        {
                            continue;
                        }
                        if ((n[o] is ErrorValue2) == true)
                        {
                            return n[o];
                        }
                        object r = FormulaHelper.CoerceToNumber(Context, n[o], e);
                        if ((r is ErrorValue2) == true)
                            return r;
                        a += (double)r;
                    }
                }
            }
            else
            {
                b = FormulaHelper.CoerceToNumber(Context, b, e);
                if ((b is ErrorValue2) == true)
                {
                    return b;
                }
                a += (double)b;
            }
        }
        return a;
    }
    /// <summary>
    /// a picks a mode from the function name: 0 for TANGLE and for unmatched names, 1 for the name
    /// built by RecordTableEnumerator.b, and 2 for IRONS. Child 0 is the tested range b and child 1
    /// is the criteria i. The optional third child is the range to aggregate, l, which defaults to
    /// b.
    /// </summary>
    private object EvaluateCriteriaFunction(DocumentNode A_0, Cell A_1)
    {
        int key = 5;
        int a = 0;
        string hdc = null;
        string @for = A_0.Name();
        if (@for != null)
        {
            if (@for == "TANGLE")
            {
                a = 0;
            }
            else if (@for == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                a = 1;
            }
            else if (@for == "IRONS")
            {
                a = 2;
            }
        }
        object b = ResolveValue((DocumentNode)A_0.Children()[0], A_1);
        if ((b is ErrorValue2) == true)
        {
            return b;
        }
        // mso is set only when the current cell exists and reports IsArray; a null cell leaves it
        // false.
        bool mso = false;
        if (A_1 != null)
        {
            mso = A_1.IsArray();
        }
        object[] d = new object[] { b };
        string[] e = new string[1];
        object[] g = new object[1];
        object i = ResolveValue((DocumentNode)A_0.Children()[1], A_1);
        object l = b;
        if (A_0.Children().Count == 3)
        {
            l = ResolveValue((DocumentNode)A_0.Children()[2], A_1);
            if ((l is ErrorValue2) == true)
            {
                return l;
            }
        }
        // A null criteria yields 0.0. This check comes after the third argument is resolved, so an
        // error there is returned first.
        if (i == null)
        {
            return 0.0;
        }
        // An error value used as the criteria becomes its token text and is then used as is,
        // without going through SplitCriteria.
        if ((i is ErrorValue2) == true)
        {
            i = CodeConverter.FormatToken((ErrorValue2)i);
        }
        else if (mso && (i is Array) == true)
        {
            Array n = (Array)i;
            string[][] o = new string[n.Length][];
            object[][] r = new object[n.Length][];
            for (int s = 0; s < n.Length; s++)
            {
                object t = n.GetValue(s);
                if (t == null)
                {
                    continue;
                }
                if ((t is Array) == true)
                {
                    Array w = (Array)t;
                    o[s] = new string[w.Length];
                    r[s] = new object[w.Length];
                    for (int x = 0; x < w.Length; x++)
                    {
                        object y = FormulaHelper.ToStringValue(w.GetValue(x));
                        if ((y is ErrorValue2) == true)
                        {
                            return y;
                        }
                        object[] by = CriteriaEvaluator.SplitCriteria((string)y);
                        o[s][x] = (string)by[0];
                        r[s][x] = by[1];
                    }
                }
                else
                {
                    o[s] = new string[1];
                    r[s] = new object[1];
                    object cr = FormulaHelper.ToStringValue(t);
                    if ((cr is ErrorValue2) == true)
                    {
                        return cr;
                    }
                    object[] dv = CriteriaEvaluator.SplitCriteria((string)cr);
                    o[s][0] = (string)dv[0];
                    r[s][0] = dv[1];
                }
            }
            return FormulaEvaluator6.EvaluateArrayFormula(this, Context.Sheets(), A_1, l, d, o, r, a);
        }
        else if (a == 0 && (i is Array) == true)
        {
            // Takes the first bracketed text from the cell's formula text, removes '$' and splits
            // it at ':' into the two corners of a range.
            string id = @"\[([^\]]*)\]";
            Match idx = Regex.Match(A_1.Text(), id);
            string im = idx.Groups[1].Value;

            string @in = im.Replace("$", "");

            char[] @char = new char[] { ':' };
            string[] indr = @in.Split(@char);
            if (indr.Length == 2)
            {
                string on = @"[A-Z]{1,2}";
                string s0 = @"[\d]{1,7}";
                string tr = Regex.Match(indr[0], on).Value;
                string wb = Regex.Match(indr[1], on).Value;
                string s1 = Regex.Match(indr[0], s0).Value;

                string s2 = Regex.Match(indr[1], s0).Value;
                string arg = "";
                // A single-column range pairs that column with the current cell's row, so
                // "[B2:B9]" in D5 gives B5. A single-row range pairs the current column with that
                // row, so "[A3:F3]" in C7 gives C3; this rule wins when both apply.
                if (tr == wb)
                {
                    string avg = Regex.Match(A_1.Address(), s0).Value;
                    arg = tr + avg;
                }
                if (s1 == s2)
                {
                    string col = Regex.Match(A_1.Address(), on).Value;
                    arg = col + s1;
                }

                // The criteria come from the computed value of the cell found above, split into an
                // operator and an operand.
                object[] ctr = CriteriaEvaluator.SplitCriteria(A_1.Worksheet().Context().CellByAddress(arg).ComputedValue().ToString());
                e[0] = (string)ctr[0];
                g[0] = ctr[1];
            }
        }
        else
        {
            // A scalar criteria is stringified and split into one operator/operand pair.
            object dbl = FormulaHelper.ToStringValue(i);
            if ((dbl is ErrorValue2) == true)
            {
                return dbl;
            }
            object[] exp = CriteriaEvaluator.SplitCriteria((string)dbl);
            e[0] = (string)exp[0];
            g[0] = exp[1];
        }
        // The name is read again for dispatch. HLOOKUP, VLOOKUP and the generated name map to 0, 1
        // and 2 in AggregateArguments, independent of a. Any other name returns null.
        if ((hdc = A_0.Name()) == null)
        {
            return null;
        }
        if (hdc == "HLOOKUP")
        {
            return FormulaEvaluator6.AggregateArguments(this, Context.Sheets(), A_1, l, d, e, g, 0, false);
        }
        if (hdc == "VLOOKUP")
        {
            return FormulaEvaluator6.AggregateArguments(this, Context.Sheets(), A_1, l, d, e, g, 1, false);
        }
        if (hdc == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return FormulaEvaluator6.AggregateArguments(this, Context.Sheets(), A_1, l, d, e, g, 2, false);
        }
        return null;
    }
}
