/*
 * Converts formula text into the evaluator's internal form and supplies normal-distribution
 * helpers. ParseFormula2 is the entry point: it strips a prefix, swaps in a named definition for
 * the whole formula, sets replaced fragments aside, maps separators, upper-cases the text and
 * resolves sheet names and references. It then collapses parenthesised groups innermost first
 * through NormalizeOperators and restores the fragments it set aside. NormalDensity feeds
 * RombergIntegrate, which turns a symmetric Simpson integral into a cumulative probability, and
 * SolveForQuantile searches that function for the value that reaches a target probability.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// Walks the formula token by token, each token ending at the next endChar, and splices in any
    /// definition found in the reference table or cache after upper-casing it and resolving its own
    /// sheet names and references.
    /// </summary>
    private void ResolveNamedReferences(ref string _formula)
    {
        char[] endChar = new char[] { ')', '\0', '}', '+', '-', '*', '/', '<', '>', '=', '&' };
        // The '\0' slot is a placeholder that is overwritten with the current list separator, so
        // arguments also end a token.
        endChar[1] = this.GetListSeparator();
        // A leading '(' is skipped so that the first token starts after it.
        int position = (_formula.Length > 0 && _formula[0] == '(') ? 1 : 0;
        int expressEnd = _formula.Substring(position).IndexOfAny(endChar);
        string cachedValue;
        string name = null;
        while (expressEnd > -1 && expressEnd + position < _formula.Length)
        {
            name = (string)this.GetReferenceTable()[_formula.Substring(position, expressEnd)];
            if (name == null && this.TryGetCachedValue(_formula.Substring(position, expressEnd), out cachedValue))
            {
                name = cachedValue;
            }
            if (name != null)
            {
                name = name.ToUpper();
                this.ReplaceSheetNames(ref name);
                this.ResolveFormulaReferences(ref name);
            }
            // With no definition, the scan moves past the end character and then to the next
            // upper-case character, which is taken as the start of the next token.
            if (name == null)
            {
                position += expressEnd + 1;
                while (position < _formula.Length && !char.IsUpper(_formula[position]))
                {
                    position++;
                }
            }
            else
            {
                // Example: "(AB+1)" with AB defined as "X1": position 1, expressEnd 2, giving
                // "(X1+1)" and position 1+2+1 = 4, just past the '+'.
                _formula = _formula.Substring(0, position) + name + _formula.Substring(position + expressEnd);
                position += name.Length + 1;
            }
            expressEnd = _formula.Substring(position).IndexOfAny(endChar);
            // A last token with no end character after it is looked up on its own; since
            // expressEnd stays -1, the loop ends after this.
            if (expressEnd == -1 && position < _formula.Length)
            {
                if (this.GetReferenceTable().Count > 0)
                {
                    name = (string)this.GetReferenceTable()[_formula.Substring(position)];
                }
                if (name == null && this.TryGetCachedValue(_formula.Substring(position), out cachedValue))
                {
                    name = cachedValue;
                }
                if (name != null)
                {
                    name = name.ToUpper();
                    this.ReplaceSheetNames(ref name);
                    this.ResolveFormulaReferences(ref name);
                    if (name != null)
                    {
                        _formula = _formula.Substring(0, position) + name;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Matching is done on a lower-cased copy while the same edits go to the real formula, so both
    /// strings are passed by reference to stay aligned.
    /// </summary>
    private void NormalizeFormula(ref string _formula)
    {
        string lowerFormula = _formula.ToLower();
        if (lowerFormula.TrimStart().StartsWith(this.GetCellColorNames()[OpenDelimiterIndex]))
        {
            this.RewriteRangeBoundaries(ref lowerFormula, ref _formula);
        }
        // Four entries from GetCellColorNames are each replaced by a single marker character; only
        // the first call passes true.
        this.ReplaceOccurrences(ref lowerFormula, ref _formula, this.GetCellColorNames()[RangeOperatorIndex], '\u0091', true);
        this.ReplaceOccurrences(ref lowerFormula, ref _formula, this.GetCellColorNames()[UnionOperatorIndex], '\u008B', false);
        this.ReplaceOccurrences(ref lowerFormula, ref _formula, this.GetCellColorNames()[IntersectOperatorIndex], '\u008C', false);
        this.ReplaceOccurrences(ref lowerFormula, ref _formula, this.GetCellColorNames()[NegateOperatorIndex], '\u008D', false);
    }

    /// <summary>
    /// Compares as numbers when both values parse in the current culture, so "10" sorts after "9";
    /// otherwise it falls back to a string comparison of their text.
    /// </summary>
    private int CompareValues(object value1, object value2)
    {
        string sc1, sc2;
        sc1 = value1.ToString();
        sc2 = value2.ToString();
        double dc1, dc2;
        if (double.TryParse(sc1, NumberStyles.Any, null, out dc1) && double.TryParse(sc2, NumberStyles.Any, null, out dc2))
        {
            return dc1.CompareTo(dc2);
        }
        return sc1.CompareTo(sc2);
    }

    /// <summary>
    /// Returns the index of the first SeparatorChar at depth 0, or -1. Scanning starts at index 1,
    /// so the first character is never examined.
    /// </summary>
    private int FindArgumentSeparator(string _formula)
    {
        int separatorIndex = -1;
        int index = 1;
        int depth = 0;
        string delimited = this.ExtractDelimited(_formula);
        while (separatorIndex == -1 && index < _formula.Length)
        {
            if (_formula[index] == SeparatorChar)
            {
                if (depth == 0)
                {
                    separatorIndex = index;
                }
                else
                {
                    // A separator seen inside a nested name lowers the depth instead of counting.
                    // If that brings the depth to zero on the last character, that index is
                    // returned.
                    depth--;
                    if (depth == 0 && index == _formula.Length - 1)
                    {
                        separatorIndex = index;
                    }
                }
            }
            else if (_formula[index] == 'q')
            {
                int start = index + 1;
                if (start < _formula.Length)
                {
                    string name = this.ReadReference(ref _formula, ref start, ref delimited);
                    if (name != string.Empty && this.GetNameDefinitions().ContainsKey(name))
                    {
                        depth++;
                    }
                }
            }
            index++;
        }
        return separatorIndex;
    }

    /// <summary>
    /// Multiplies the combination from ComputeCombination(successes - 1, failures + successes - 1)
    /// by p^successes and (1-p)^failures, which is the negative binomial form.
    /// </summary>
    private double BinomialProbability(int failures, int successes, double probability)
    {
        return this.ComputeCombination(successes - 1, failures + successes - 1) * Math.Pow(probability, successes) * Math.Pow(1 - probability, failures);
    }

    private double NormalDensity(double x, double mean, double deviation)
    {
        return 1 / (Math.Sqrt(2 * Math.PI) * deviation) * Math.Exp(-(x - mean) * (x - mean) / (2 * deviation * deviation));
    }

    /// <summary>
    /// Integrates the normal density over [mean - d, mean + d], where d = |x - mean|, using
    /// Simpson's rule on 32 intervals and then doubling the count.
    /// </summary>
    private double RombergIntegrate(double x, double mean, double deviation)
    {
        int intervalCount = 32;
        double lowerLimit, upperLimit, baseDelta, firHalfIntegralCoff, factorCoff, SimpvSum, IntegralCoffSum, endSum, lastvSum, integralErrEdge;
        // The interval is made symmetric about the mean so that the result is the central mass,
        // which is turned into a tail probability at the end.
        if (x > mean)
        {
            lowerLimit = mean - (x - mean);
            upperLimit = x;
        }
        else
        {
            lowerLimit = x;
            upperLimit = mean + (mean - x);
        }
        baseDelta = (upperLimit - lowerLimit) / intervalCount;
        firHalfIntegralCoff = baseDelta / 3;
        endSum = this.NormalDensity(lowerLimit, mean, deviation) + this.NormalDensity(upperLimit, mean, deviation);
        factorCoff = 0;
        for (int i = 1; i < intervalCount; i += 2)
        {
            factorCoff += 4 * this.NormalDensity(lowerLimit + i * baseDelta, mean, deviation);
        }
        IntegralCoffSum = 0;
        for (int i = 2; i < intervalCount; i += 2)
        {
            IntegralCoffSum += 2 * this.NormalDensity(lowerLimit + i * baseDelta, mean, deviation);
        }
        SimpvSum = firHalfIntegralCoff * (endSum + IntegralCoffSum + factorCoff);
        lastvSum = SimpvSum;
        integralErrEdge = 1e-07;
        for (int k = 0; k < 10; k++)
        {
            intervalCount *= 2;
            // On each doubling, the old odd points become even points weighted 2 instead of 4, so
            // half of factorCoff carries over and only the new odd points are evaluated.
            IntegralCoffSum += factorCoff / 2;
            factorCoff = 0;
            baseDelta = (upperLimit - lowerLimit) / intervalCount;
            for (int i = 0; i < intervalCount; i++)
            {
                if (i % 2 == 1)
                {
                    double val_i = this.NormalDensity(lowerLimit + baseDelta * i, mean, deviation);
                    factorCoff += val_i;
                }
            }
            factorCoff = 4 * factorCoff;
            firHalfIntegralCoff = baseDelta / 3;
            SimpvSum = firHalfIntegralCoff * (endSum + IntegralCoffSum + factorCoff);
            // Stops once the relative change falls below 1e-7, or after 10 doublings (32768
            // intervals). When x equals the mean the width is zero, this ratio is NaN, the test
            // fails and the sum stays 0.
            if (Math.Abs((SimpvSum - lastvSum) / lastvSum) < integralErrEdge)
            {
                break;
            }
            lastvSum = SimpvSum;
        }
        // Central mass S becomes a cumulative value. For x one deviation above the mean, S ≈
        // 0.6827 gives 0.6827 + 0.3173/2 ≈ 0.8413. Below the mean only the lower tail (1-S)/2
        // remains, and x == mean gives 0.5.
        if (x > mean)
        {
            SimpvSum += (1 - SimpvSum) / 2;
        }
        else
        {
            SimpvSum = (1 - SimpvSum) / 2;
        }
        return SimpvSum;
    }

    /// <summary>
    /// Rational approximation in three regions, split at 0.02425 and 1 - 0.02425. The tails use q =
    /// sqrt(-2 ln p), and the upper tail mirrors the lower one through 1 - p with the sign flipped.
    /// </summary>
    private double InverseNormalCdf(double probability)
    {
        const double lowBound = 0.02425;
        const double highBound = 1 - lowBound;
        double[] a, b, c, d;
        a = new double[]{-39.69683028665376, 220.9460984245205, -275.9285104469687, 138.357751867269, -30.66479806614716, 2.506628277459239};
        b = new double[]{-54.47609879822406, 161.5858368580409, -155.6989798598866, 66.80131188771972, -13.28068155288572};
        c = new double[]{-0.007784894002430293, -0.3223964580411365, -2.400758277161838, -2.549732539343734, 4.374664141464968, 2.938163982698783};
        d = new double[]{0.007784695709041462, 0.3224671290700398, 2.445134137142996, 3.754408661907416};
        double q;
        if (probability < lowBound)
        {
            q = Math.Sqrt(-2 * Math.Log(probability));
            return (((((c[0] * q + c[1]) * q + c[2]) * q + c[3]) * q + c[4]) * q + c[5]) / ((((d[0] * q + d[1]) * q + d[2]) * q + d[3]) * q + 1);
        }
        if (highBound < probability)
        {
            q = Math.Sqrt(-2 * Math.Log(1 - probability));
            return -(((((c[0] * q + c[1]) * q + c[2]) * q + c[3]) * q + c[4]) * q + c[5]) / ((((d[0] * q + d[1]) * q + d[2]) * q + d[3]) * q + 1);
        }
        double r;
        // In the central region q is centred on 0.5, so probability 0.5 gives q = 0 and a result
        // of exactly 0.
        q = probability - 0.5;
        r = q * q;
        return (((((a[0] * r + a[1]) * r + a[2]) * r + a[3]) * r + a[4]) * r + a[5]) * q / (((((b[0] * r + b[1]) * r + b[2]) * r + b[3]) * r + b[4]) * r + 1);
    }

    private double SolveForQuantile(double probability, double mean, double deviation)
    {
        const int maxCount = 100;
        double val, interval, valueDif;
        int count, repulse;
        // The starting guess depends on the probability band but is halved before the first
        // search.
        if (probability < 0.05)
        {
            val = mean - 2 * deviation;
        }
        else if (probability < 0.5)
        {
            val = mean;
        }
        else if (probability < 0.95)
        {
            val = mean + 2 * deviation;
        }
        else
        {
            val = mean + 5 * deviation;
        }
        valueDif = 1e-07;
        count = maxCount;
        repulse = 3;
        // The outer loop repeats only when the inner search used all 100 steps. Each retry halves
        // the last value, and after three failed attempts -1 is returned.
        while (count == maxCount)
        {
            if (repulse <= 0)
            {
                return -1;
            }
            repulse--;
            val /= 2;
            interval = val / 2;
            count = 0;
            while (count < maxCount)
            {
                double nextValue = this.RombergIntegrate(val, mean, deviation);
                // The tolerance is relative to the target probability, 1e-7.
                if (Math.Abs((nextValue - probability) / probability) < valueDif)
                {
                    break;
                }
                // Below the target, the value steps up by the current interval, which does not
                // shrink. At or above it, the interval halves and is clamped to val/2, so val -
                // interval never goes below zero.
                if (nextValue < probability)
                {
                    val += interval;
                }
                else
                {
                    interval /= 2;
                    if (val - interval < 0)
                    {
                        interval = val / 2;
                    }
                    val -= interval;
                }
                count++;
            }
        }
        return val;
    }

    private bool IsIndexOutsideQuotes(string _formula, int position)
    {
        int oddIndex = _formula.IndexOf('\u0092');
        bool inString = false;
        for (; oddIndex > -1 && oddIndex < position; oddIndex = _formula.IndexOf('\u0092', oddIndex + 1))
        {
            inString = !inString;
        }
        return !inString;
    }

    internal string ParseFormula2(string _formula)
    {
        // Text that IsEmptyString accepts comes back unchanged.
        if (this.IsEmptyString(_formula))
        {
            return _formula;
        }
        this.FormatReference(ref _formula);
        if (this.GetIsFirstPass())
        {
            this.NormalizeFormula(ref _formula);
        }
        // A prefix value of 0 means no prefix; otherwise a matching first character is dropped.
        if (this.GetFormulaPrefix() != 0 && this.GetFormulaPrefix() == _formula[0])
        {
            _formula = _formula.Substring(1);
        }
        // When the whole formula is a defined name, its upper-cased definition replaces it, looked
        // up first in the table and then in the cache.
        if (this.GetReferenceTable().Count > 0)
        {
            if (this.GetReferenceTable().ContainsKey(_formula.ToUpper()))
            {
                _formula = ((string)this.GetReferenceTable()[_formula.ToUpper()]).ToUpper();
            }
            else
            {
                string output = "";
                if (this.TryGetCachedValue(_formula.ToUpper(), out output))
                {
                    _formula = output.ToUpper();
                }
            }
        }
        // The fragments taken out here are put back into the result only at the end, after all
        // rewriting.
        Hashtable style = this.ExtractReplacements(ref _formula);
        _formula = _formula.Replace(arrayRowSeparator, Delimiter);
        _formula = _formula.Replace(arrayColumnSeparator, Delimiter);
        _formula = _formula.Replace(ExpMidMatrixSplitChar, ExpMidMatrixSplitChar);
        _formula = _formula.ToUpper(CultureInfo.InvariantCulture);
        // Sheet names are replaced only when the text has '!' and the thread context holds sheet
        // names. A failure returns the exception message as the result unless IsHidden is set, in
        // which case it is rethrown.
        if (_formula.IndexOf('!') > -1)
        {
            FormulaCache exp = this.GetThreadContext(formulaEngine);
            if (exp.SheetNames != null && exp.SheetNames.Count > 0)
            {
                try
                {
                    this.ReplaceSheetNames(ref _formula);
                }
                catch (Exception ex)
                {
                    if (IsHidden)
                    {
                        throw;
                    }
                    return ex.Message;
                }
            }
        }
        // changedFlag is consumed once. It is reset and returns early, skipping reference
        // resolution and parenthesis handling.
        if (changedFlag)
        {
            changedFlag = false;
            return this.FormatCellRange(this.NormalizeOperators(_formula));
        }
        _formula = _formula.Replace(ExpStringStartChar, "");
        _formula = _formula.Replace(ExpStringEndChar, ExpStringStartChar);
        _formula = _formula.Replace(ExpMatrixStartChar, ExpMatrixEndChar);
        try
        {
            this.ResolveFormulaReferences(ref _formula);
        }
        catch (Exception ex)
        {
            if (IsHidden)
            {
                throw;
            }
            return ex.Message;
        }
        int closeParenIndex;
        // Each pass takes the first ')' and the nearest '(' before it, an innermost pair, and
        // replaces the whole group with the normalized inner text. Example: "(1+(2*3))" reduces
        // "2*3" first and then the outer group.
        while ((closeParenIndex = _formula.IndexOf(')')) > -1)
        {
            int openParenIndex = _formula.Substring(0, closeParenIndex).LastIndexOf('(');
            // A ')' with no '(' before it, or an empty "()", raises an ArgumentException using a
            // different ErrorMessages entry for each case.
            if (openParenIndex == -1)
            {
                throw new ArgumentException(ErrorMessages[ErrorIndex]);
            }
            if (openParenIndex == closeParenIndex - 1)
            {
                throw new ArgumentException(ErrorMessages[GeneralErrorIndex]);
            }
            string inner = _formula.Substring(openParenIndex + 1, closeParenIndex - openParenIndex - 1);
            _formula = _formula.Substring(0, openParenIndex) + this.NormalizeOperators(inner) + _formula.Substring(closeParenIndex + 1);
        }
        // Any '(' left after all ')' are consumed is unbalanced.
        if (_formula.IndexOf('(') > -1)
        {
            throw new ArgumentException(ErrorMessages[ErrorIndex]);
        }
        string cmK = this.NormalizeOperators(_formula);
        if (style != null && style.Count > 0)
        {
            this.ApplyReplacements(ref cmK, style);
        }
        return cmK;
    }
}
