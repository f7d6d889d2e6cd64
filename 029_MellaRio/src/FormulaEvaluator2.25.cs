/*
 * Converts formula text into a resolved form and supplies normal and binomial probability helpers
 * for formula functions. ParseFormula first applies optional token replacements and cell-name
 * lookups, then pulls tokens out into a table and normalizes separators and case. Next it expands
 * sheet references and function names, collapses parenthesized groups from the innermost outward
 * through SanitizeFormula, and finally puts the pulled tokens back. ExpandNamedReferences does the
 * same name substitution for each operand between operator characters. InverseRootSolve searches
 * for a value whose cumulative probability matches a target, with AdaptiveSimpsonIntegral
 * computing that probability from NormalDensity.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator2 : IDisposable
{
    /// <summary>
    /// Walks operands separated by operator characters and splices in any operand found as a key in
    /// GetCells or accepted by TryResolveReference. The replacement is uppercased and its sheet
    /// references and function names are expanded. Example: in "A+B" with "A" mapped to "x1", the
    /// text becomes "X1+B" and scanning resumes at index 3.
    /// </summary>
    private void ExpandNamedReferences(ref string formula)
    {
        char[] chArray = new char[] { ')', this.GetListSeparator(), '}', '+', '-', '*', '/', '<', '>', '=', '&' };
        // A leading '(' is skipped so that the first operand starts after it.
        int startIndex = ((formula.Length > 0) && (formula[0] == '(')) ? 1 : 0;
        int length = formula.Substring(startIndex).IndexOfAny(chArray);
        while ((length > -1) && ((length + startIndex) < formula.Length))
        {
            string str = "";
            // Looking up a missing key in the Hashtable yields null, which sends the lookup on to
            // TryResolveReference.
            string name = (string) this.GetCells()[formula.Substring(startIndex, length)];
            if ((name == null) && this.TryResolveReference(formula.Substring(startIndex, length), out str))
            {
                name = str;
            }
            if (name != null)
            {
                name = name.ToUpper();
                this.ExpandSheetReferences(ref name);
                this.ResolveFunctionNames(ref name);
            }
            if (name == null)
            {
                // No match: the scan jumps past the operator, then to the next uppercase letter,
                // which drops lowercase and non-letter characters from the next operand's start.
                startIndex += length + 1;
                while ((startIndex < formula.Length) && !char.IsUpper(formula[startIndex]))
                {
                    startIndex++;
                }
            }
            else
            {
                formula = formula.Substring(0, startIndex) + name + formula.Substring(startIndex + length);
                // The extra 1 skips the operator that follows the spliced text.
                startIndex += name.Length + 1;
            }
            length = formula.Substring(startIndex).IndexOfAny(chArray);
            // No operator remains, so the rest of the formula is treated as the last operand and
            // is replaced up to the end.
            if ((length == -1) && (startIndex < formula.Length))
            {
                if (this.GetCells().Count > 0)
                {
                    name = (string) this.GetCells()[formula.Substring(startIndex)];
                }
                if ((name == null) && this.TryResolveReference(formula.Substring(startIndex), out str))
                {
                    name = str;
                }
                if (name != null)
                {
                    name = name.ToUpper();
                    this.ExpandSheetReferences(ref name);
                    this.ResolveFunctionNames(ref name);
                }
                if (name != null)
                {
                    formula = formula.Substring(0, startIndex) + name;
                    startIndex += name.Length + 1;
                }
                // Re-checks the bound, because after a splice startIndex can lie past the end and
                // Substring would throw.
                length = (startIndex < formula.Length) ? formula.Substring(startIndex).IndexOfAny(chArray) : -1;
            }
        }
    }

    /// <summary>
    /// str is a lowercase copy of formula, and both are passed by ref so that label matching
    /// ignores case while formula itself is edited. Each of the four label lookups is paired with
    /// its own marker character, and only the first call passes true.
    /// </summary>
    private void ApplyTokenReplacements(ref string formula)
    {
        string str = formula.ToLower();
        // TrimStart with an empty array trims whitespace, so leading spaces do not prevent the
        // prefix match.
        if (str.TrimStart(new char[0]).StartsWith(this.GetLabels()[this.afou]))
        {
            this.ExpandSurroundedArguments(ref str, ref formula);
        }
        this.ReplaceSyncedOccurrences(ref str, ref formula, this.GetLabels()[this.afov], '\x0091', true);
        this.ReplaceSyncedOccurrences(ref str, ref formula, this.GetLabels()[this.afow], '\x008b', false);
        this.ReplaceSyncedOccurrences(ref str, ref formula, this.GetLabels()[this.afos], '\x008c', false);
        this.ReplaceSyncedOccurrences(ref str, ref formula, this.GetLabels()[this.afoy], '\x008d', false);
    }

    /// <summary>
    /// Numeric comparison applies when both sides parse as numbers, so "10" sorts after "9".
    /// Otherwise string CompareTo is used, which makes "10" sort before "9".
    /// </summary>
    private int CompareValues(object left, object right)
    {
        double num;
        double num2;
        string str = left.ToString();
        string str2 = right.ToString();
        if (double.TryParse(str, NumberStyles.Any, null, out num) && double.TryParse(str2, NumberStyles.Any, null, out num2))
        {
            return num.CompareTo(num2);
        }
        return str.CompareTo(str2);
    }

    /// <summary>
    /// Returns the index of the CloseBracket that closes the group opened at index 0, or -1 if none
    /// is found. Each 'q' followed by a segment that is a key in GetNamedRanges opens a nested
    /// level, and each CloseBracket at depth above zero closes one.
    /// </summary>
    private int FindDelimiterIndex(string formula)
    {
        int num = -1;
        int index = 1;
        int num3 = 0;
        string str = this.ExtractKey(formula);
        while ((num == -1) && (index < formula.Length))
        {
            if (formula[index] == this.CloseBracket)
            {
                if (num3 == 0)
                {
                    num = index;
                }
                else
                {
                    num3--;
                    // A nested level that closes on the formula's last character also counts as
                    // the delimiter.
                    if ((num3 == 0) && (index == formula.Length - 1))
                    {
                        num = index;
                    }
                }
            }
            else if (formula[index] == 'q')
            {
                int num4 = index + 1;
                if (num4 < formula.Length)
                {
                    string segment = this.ReadSegment(ref formula, ref num4, ref str);
                    if ((segment != string.Empty) && this.GetNamedRanges().ContainsKey(segment))
                    {
                        num3++;
                    }
                }
            }
            index++;
        }
        return num;
    }

    private double BinomialProbability(int failures, int successes, double probability)
    {
        // The result is Combination(successes-1, failures+successes-1) * p^successes *
        // (1-p)^failures. With failures=1, successes=2 and p=0.5, the powers give 0.25*0.5=0.125,
        // which is then scaled by Combination(1, 2).
        return (this.Combination(successes - 1, (failures + successes) - 1) * Math.Pow(probability, (double) successes)) * Math.Pow(1.0 - probability, (double) failures);
    }

    private double NormalDensity(double x, double mean, double deviation)
    {
        // 6.2831853… is 2π, which gives the normal density. At x=mean the value is
        // 1/(sqrt(2π)·deviation).
        return ((1.0 / (Math.Sqrt(6.2831853071795862) * deviation)) * Math.Exp((-(x - mean) * (x - mean)) / ((2.0 * deviation) * deviation)));
    }

    /// <summary>
    /// Integrates the density over the interval that is symmetric about mean and reaches out to x,
    /// starting with 32 Simpson intervals. It then turns that central mass into the probability
    /// below x.
    /// </summary>
    private double AdaptiveSimpsonIntegral(double x, double mean, double deviation)
    {
        int num = 0x20;
        double num2;
        double num3;
        if (x > mean)
        {
            num2 = mean - (x - mean);
            num3 = x;
        }
        else
        {
            num2 = x;
            num3 = mean + (mean - x);
        }
        double num4 = (num3 - num2) / ((double) num);
        double num5 = num4 / 3.0;
        double num6 = this.NormalDensity(num2, mean, deviation) + this.NormalDensity(num3, mean, deviation);
        double num7 = 0.0;
        for (int i = 1; i < num; i += 2)
        {
            num7 += 4.0 * this.NormalDensity(num2 + (i * num4), mean, deviation);
        }
        double num9 = 0.0;
        for (int j = 2; j < num; j += 2)
        {
            num9 += 2.0 * this.NormalDensity(num2 + (j * num4), mean, deviation);
        }
        double num11 = num5 * ((num6 + num9) + num7);
        double num12 = num11;
        double num13 = 1E-07;
        int num14 = 0;
        while (num14 < 10)
        {
            num *= 2;
            // When the interval count doubles, the old odd points become even points, so their
            // weight falls from 4 to 2. Only the new odd points are then evaluated.
            num9 += num7 / 2.0;
            num7 = 0.0;
            num4 = (num3 - num2) / ((double) num);
            for (int k = 0; k < num; k++)
            {
                if ((k % 2) == 1)
                {
                    double num16 = this.NormalDensity(num2 + (num4 * k), mean, deviation);
                    num7 += num16;
                }
            }
            num7 = 4.0 * num7;
            num5 = num4 / 3.0;
            num11 = num5 * ((num6 + num9) + num7);
            // Stops when the relative change is below 1e-7, after at most 10 doublings. When x
            // equals mean, both estimates are 0 and the ratio is NaN, so all 10 doublings run.
            if (Math.Abs((double) ((num11 - num12) / num12)) < num13)
            {
                break;
            }
            num12 = num11;
            num14++;
        }
        if (x > mean)
        {
            num11 += (1.0 - num11) / 2.0;
        }
        else
        {
            num11 = (1.0 - num11) / 2.0;
        }
        return num11;
    }

    /// <summary>
    /// Rational approximation split into three regions. Below 0.02425 it uses t=sqrt(-2 ln p),
    /// above 1-0.02425 it uses the same form mirrored with 1-p, and between them it uses q=p-0.5.
    /// For p=0.5, q=0 gives 0.
    /// </summary>
    private double InverseNormalCdf(double probability)
    {
        double[] numArray = new double[] { -39.696830286653757, 220.9460984245205, -275.92851044696869, 138.357751867269, -30.664798066147161, 2.5066282774592392 };
        double[] numArray2 = new double[] { -54.476098798224058, 161.58583685804089, -155.69897985988661, 66.80131188771972, -13.280681552885721 };
        double[] numArray3 = new double[] { -0.0077848940024302926, -0.32239645804113648, -2.4007582771618381, -2.5497325393437338, 4.3746641414649678, 2.9381639826987831 };
        double[] numArray4 = new double[] { 0.0077846957090414622, 0.32246712907003983, 2.4451341371429959, 3.7544086619074162 };
        double num = 0.02425;
        double num2 = 1.0 - num;
        double num6 = 0.0;
        double num7 = 0.0;
        if (probability < num)
        {
            num6 = Math.Sqrt(-2.0 * Math.Log(probability));
            return ((((((((((numArray3[0] * num6) + numArray3[1]) * num6) + numArray3[2]) * num6) + numArray3[3]) * num6) + numArray3[4]) * num6) + numArray3[5]) / ((((((((numArray4[0] * num6) + numArray4[1]) * num6) + numArray4[2]) * num6) + numArray4[3]) * num6) + 1.0);
        }
        if (num2 < probability)
        {
            num6 = Math.Sqrt(-2.0 * Math.Log(1.0 - probability));
            return -((((((((((numArray3[0] * num6) + numArray3[1]) * num6) + numArray3[2]) * num6) + numArray3[3]) * num6) + numArray3[4]) * num6) + numArray3[5]) / ((((((((numArray4[0] * num6) + numArray4[1]) * num6) + numArray4[2]) * num6) + numArray4[3]) * num6) + 1.0);
        }
        num6 = probability - 0.5;
        num7 = num6 * num6;
        return (((((((((((numArray[0] * num7) + numArray[1]) * num7) + numArray[2]) * num7) + numArray[3]) * num7) + numArray[4]) * num7) + numArray[5]) * num6) / ((((((((((numArray2[0] * num7) + numArray2[1]) * num7) + numArray2[2]) * num7) + numArray2[3]) * num7) + numArray2[4]) * num7) + 1.0);
    }

    /// <summary>
    /// Finds x with AdaptiveSimpsonIntegral(x) equal to probability within a relative 1e-7. The
    /// starting point depends on the probability band, and each attempt begins from half of the
    /// previous starting point.
    /// </summary>
    private double InverseRootSolve(double probability, double mean, double deviation)
    {
        double num;
        if (probability < 0.05)
        {
            num = mean - (2.0 * deviation);
        }
        else if (probability < 0.5)
        {
            num = mean;
        }
        else if (probability < 0.95)
        {
            num = mean + (2.0 * deviation);
        }
        else
        {
            num = mean + (5.0 * deviation);
        }
        double num2 = num / 2.0;
        double num3 = 0.0;
        double num4 = 1E-07;
        int num5 = 100;
        int num6 = 3;
        // At most 3 attempts of up to 100 steps each are made, and -1 is returned once all of them
        // fail.
        while (num5 == 100)
        {
            if (num6 <= 0)
            {
                return -1.0;
            }
            num6--;
            num /= 2.0;
            num2 = num / 2.0;
            num5 = 0;
            while (num5 < 100)
            {
                num3 = this.AdaptiveSimpsonIntegral(num, mean, deviation);
                if (Math.Abs((double) ((num3 - probability) / probability)) < num4)
                {
                    return num;
                }
                // When below the target, x moves up by the current step. When above, the step is
                // halved and x moves down, with the step capped at half of x so that x never goes
                // below zero.
                if (num3 < probability)
                {
                    num += num2;
                }
                else
                {
                    num2 /= 2.0;
                    if ((num - num2) < 0.0)
                    {
                        num2 = num / 2.0;
                    }
                    num -= num2;
                }
                num5++;
            }
        }
        return num;
    }

    /// <summary>
    /// Returns true when an even number of '\x0092' characters appear before position.
    /// </summary>
    private bool IsInsideQuotes(string text, int position)
    {
        int index = text.IndexOf('\x0092');
        bool flag = false;
        while ((index > -1) && (index < position))
        {
            flag = !flag;
            index = text.IndexOf('\x0092', index + 1);
        }
        return !flag;
    }

    internal string ParseFormula(string formula)
    {
        // Empty text is returned as it is, before any step that indexes formula[0].
        if (this.IsEmptyText(formula))
        {
            return formula;
        }
        this.RaiseReferenceChanged(ref formula);
        if (this.GetIsCalculated())
        {
            this.ApplyTokenReplacements(ref formula);
        }
        // A prefix of '\0' means no prefix is set, and otherwise one matching leading character is
        // removed.
        if ((this.GetFormulaPrefix() != '\0') && (this.GetFormulaPrefix() == formula[0]))
        {
            formula = formula.Substring(1);
        }
        if (this.GetCells().Count > 0)
        {
            // Lookup keys are uppercase, so a whole-formula name matches regardless of case.
            if (this.GetCells().ContainsKey(formula.ToUpper()))
            {
                formula = ((string) this.GetCells()[formula.ToUpper()]).ToUpper();
            }
            else
            {
                string str = "";
                if (this.TryResolveReference(formula.ToUpper(), out str))
                {
                    formula = str.ToUpper();
                }
            }
        }
        // The tokens are removed from formula here and restored by SubstituteTokens at the end, so
        // later case and separator changes leave them untouched.
        Hashtable tokens = this.ExtractTokens(ref formula);
        formula = formula.Replace(this.listSeparatorMarker, this.Delimiter);
        formula = formula.Replace(this.aflr, this.Delimiter);
        formula = formula.Replace(this.afrf(0xfc).ToString(), this.afrf(0xfc).ToString());
        formula = formula.ToUpper(CultureInfo.InvariantCulture);
        if (formula.IndexOf('!') > -1)
        {
            CalculationContext context = this.GetContext(this.formulaEngine);
            if ((context.sheets != null) && (context.sheets.Count > 0))
            {
                try
                {
                    this.ExpandSheetReferences(ref formula);
                }
                catch (Exception exception)
                {
                    // When isLocked is set, the exception is rethrown. Otherwise its message is
                    // returned as the result.
                    if (this.isLocked)
                    {
                        throw exception;
                    }
                    return exception.Message;
                }
            }
        }
        // IsRelative applies to one call only: it is cleared, and the formula is sanitized as a
        // whole and formatted as a range.
        if (this.IsRelative)
        {
            this.IsRelative = false;
            return this.FormatRange(this.SanitizeFormula(formula));
        }
        formula = formula.Replace(Resources.getStrings((ulong) 1), "");
        formula = formula.Replace(Resources.getStrings((ulong) 2), Resources.getStrings((ulong) 2));
        formula = formula.Replace(Resources.getStrings((ulong) 4), Resources.getStrings((ulong) 4));
        try
        {
            this.ResolveFunctionNames(ref formula);
        }
        catch (Exception exception)
        {
            if (this.isLocked)
            {
                throw exception;
            }
            return exception.Message;
        }
        int index;
        // Each pass takes the first ')' and the last '(' before it, which is an innermost group,
        // and replaces that group with its sanitized contents. Example: "(A+(B*C))" reduces "B*C"
        // first, then the outer group.
        while ((index = formula.IndexOf(')')) > -1)
        {
            int length = formula.Substring(0, index).LastIndexOf('(');
            if (length == -1)
            {
                throw new ArgumentException(this.ErrorMessages[this.afoc]);
            }
            // Empty parentheses "()" are rejected with a message different from the one for
            // unbalanced parentheses.
            if (length == index - 1)
            {
                throw new ArgumentException(this.ErrorMessages[this.afmp]);
            }
            string subFormula = formula.Substring(length + 1, (index - length) - 1);
            formula = formula.Substring(0, length) + this.SanitizeFormula(subFormula) + formula.Substring(index + 1);
        }
        // A '(' left over after every ')' has been consumed means the parentheses are unbalanced.
        if (formula.IndexOf('(') > -1)
        {
            throw new ArgumentException(this.ErrorMessages[this.afoc]);
        }
        string resolvedFormula = this.SanitizeFormula(formula);
        if ((tokens != null) && (tokens.Count > 0))
        {
            this.SubstituteTokens(ref resolvedFormula, tokens);
        }
        return resolvedFormula;
    }
}
