/*
 * Spreadsheet-style helpers for a formula evaluator: removing dependency entries, turning column
 * letters into a number, and computing math and statistics functions over formula text. Most
 * multi-argument functions split their text with SplitArguments, expand any argument containing
 * ':' into cell references with ExpandRange, evaluate each piece through EvaluateFormula, and
 * parse the resulting strings as doubles. Results go back as strings from double.ToString, and bad
 * input returns an ErrorMessages entry. AND, AVEDEV, AVERAGEA and AVERAGE handle evaluation
 * exceptions the same way: they rethrow GetLastError() when propagateErrors is set and it is
 * non-null, and otherwise return the exception message as the result.
 */
using System.Collections;

internal partial class FormulaEvaluator2 : System.IDisposable
{
    /// <summary>
    /// Removes A_0 from both sides of a two-way map: afqz() maps A_0 to a Hashtable whose keys are
    /// entities, and afrf() maps each entity to an ArrayList that holds A_0.
    /// </summary>
    internal void RemoveDependencies(string A_0)
    {
        string entity = default;
        ArrayList list2 = default;
        IEnumerator enumerator = default;
        // If A_0 has no entry in afqz(), the method changes nothing.
        Hashtable hashtable = this.afqz()[A_0] as Hashtable;
        if (hashtable != null)
        {
            System.IDisposable disposable = null;
            // The enumerator is walked by hand, and the finally block disposes it the way a
            // foreach loop would, even if the loop throws.
            try
            {
                enumerator = hashtable.Keys.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    entity = enumerator.Current as string;
                    // Every entity key is expected to have a list in afrf(); the Remove call on
                    // the next line needs a non-null list.
                    list2 = this.afrf()[entity] as ArrayList;
                    list2.Remove(A_0);
                    // An entity whose list becomes empty is dropped from afrf(), so no empty lists
                    // are left behind.
                    if (list2.Count == 0)
                    {
                        this.afrf().Remove(entity);
                    }
                }
            }
            finally
            {
                disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            // The forward entry is removed only after all back-references are cleared, which keeps
            // the two tables in step.
            this.afqz().Remove(A_0);
        }
    }

    internal void ClearPendingException()
    {
        this.PendingException = null;
    }

    /// <summary>
    /// Reads a column reference as a bijective base-26 number: A=1, Z=26, AA=27. A leading "!name!"
    /// prefix is skipped first. Row digits end the letter run and are ignored.
    /// </summary>
    internal int GetColumnIndex(string A_0)
    {
        int index = 0;
        int num2 = 0;
        // Upper-casing lets the formula below subtract 'A' for both cases of a letter.
        A_0 = A_0.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        // Skips from the opening '!' to just past the closing '!'. If there is no closing '!', the
        // index runs past the end, no letters are read, and the method throws.
        if ((index < A_0.Length) && (A_0[index] == '!'))
        {
            index++;
            while ((index < A_0.Length) && (A_0[index] != '!'))
            {
                index++;
            }
            index++;
        }
        while (index < A_0.Length)
        {
            if (!char.IsLetter(A_0[index]))
            {
                break;
            }
            // For "!S!AB12": 'A' gives 0*26+1=1, then 'B' gives 1*26+2=28, and '1' stops the loop,
            // so the result is 28.
            num2 = (num2 * 0x1a) + (A_0[index] - 'A') + 1;
            index++;
        }
        // A result of zero means no letters came after any prefix, as in "12" or an empty string.
        if (num2 != 0)
        {
            return num2;
        }
        throw new System.ArgumentException(this.ErrorMessages[this.ErrorIndex]);
    }

    /// <summary>
    /// Returns C(A_1, A_0) as a double: the product (A_0+1)·…·A_1 divided by (A_1−A_0)!. For A_0=2
    /// and A_1=5 that is 60/6=10. When A_0≥A_1 both loops are skipped and the result is 1.
    /// </summary>
    private double BinomialCoefficient(int A_0, int A_1)
    {
        double num2 = 1.0;
        int num = A_0 + 1;
        while (num <= A_1)
        {
            num2 *= num;
            num++;
        }
        double num3 = 1.0;
        int num4 = 2;
        while (num4 <= (A_1 - A_0))
        {
            num3 *= num4;
            num4++;
        }
        return (num2 / num3);
    }

    /// <summary>
    /// ABS and the other one-line functions pass the argument and a System.Math delegate to
    /// ApplyNumericFunction, then format whatever it returns.
    /// </summary>
    public string ComputeAbs(string A_0)
    {
        return this.ApplyNumericFunction(A_0, new UnaryFunction(System.Math.Abs)).ToString();
    }

    public string ComputeAcos(string A_0)
    {
        return this.ApplyNumericFunction(A_0, new UnaryFunction(System.Math.Acos)).ToString();
    }

    /// <summary>
    /// Inverse hyperbolic cosine as ln(x+√(x²−1)). For x=1 the result is ln 1 = 0.
    /// </summary>
    public string ComputeAcosh(string A_0)
    {
        double num;
        if (double.TryParse(this.EvaluateFormula(A_0), System.Globalization.NumberStyles.Any, null, out num))
        {
            // Values below 1 fall outside the domain, and non-numeric results also fall through to
            // the invalid-value message. Exceptions from EvaluateFormula are not caught here.
            if (num >= 1.0)
            {
                num = System.Math.Log(num + System.Math.Sqrt((num * num) - 1.0));
                return num.ToString();
            }
        }
        return this.ErrorMessages[this.InvalidValueIndex];
    }

    /// <summary>
    /// Logical AND over all arguments and range cells: a value is true if it equals TrueText or
    /// parses to a non-zero number.
    /// </summary>
    public string ComputeAnd(string A_0)
    {
        string text2;
        string text = default;
        double num;
        bool flag = true;
        this.UnquoteName(ref A_0);
        string[] strArray = this.SplitArguments(A_0);
        foreach (string text3 in strArray)
        {
            text = text3;
            // Arguments containing ':' are treated as ranges and checked cell by cell.
            if (text.IndexOf(':') > -1)
            {
                string[] strArray2 = this.ExpandRange(text);
                foreach (string text4 in strArray2)
                {
                    text2 = text4;
                    try
                    {
                        text = this.EvaluateFormula(text2);
                    }
                    catch (System.Exception exception)
                    {
                        // On a failed evaluation the recorded last error is rethrown only when
                        // propagateErrors is set; otherwise the exception message becomes the
                        // function's result.
                        if (this.propagateErrors && (this.GetLastError() != null))
                        {
                            throw this.GetLastError();
                        }
                        return exception.Message;
                    }
                    // An empty range cell counts as bool.Parse(TrueText); any other text that is
                    // neither TrueText nor a number counts as false.
                    flag &= text.Equals(string.Empty) ? bool.Parse(this.TrueText) : ((text == this.TrueText) || (double.TryParse(text, System.Globalization.NumberStyles.Any, null, out num) && (num != 0.0)));
                }
                continue;
            }
            try
            {
                text = this.EvaluateFormula(text);
            }
            catch (System.Exception exception2)
            {
                if (this.propagateErrors && (this.GetLastError() != null))
                {
                    throw this.GetLastError();
                }
                return exception2.Message;
            }
            // A plain argument that evaluates to an empty string fails the number parse and counts
            // as false, unlike an empty range cell.
            flag &= (text == this.TrueText) || (double.TryParse(text, System.Globalization.NumberStyles.Any, null, out num) && (num != 0.0));
        }
        // There is no short-circuit: every argument is evaluated even after the flag turns false.
        // A false result is returned as ErrorPrefix.
        if (flag)
        {
            return this.TrueText;
        }
        return this.ErrorPrefix;
    }

    public string ComputeAsin(string A_0)
    {
        return this.ApplyNumericFunction(A_0, new UnaryFunction(System.Math.Asin)).ToString();
    }

    public string ComputeAsinh(string A_0)
    {
        double num;
        if (double.TryParse(this.EvaluateFormula(A_0), System.Globalization.NumberStyles.Any, null, out num))
        {
            // Multiplying by the sign and working on |x| makes the result odd-symmetric, so
            // asinh(−x) = −asinh(x); x=0 gives 0.
            num = System.Math.Sign(num) * System.Math.Log(System.Math.Abs(num) + System.Math.Sqrt((num * num) + 1.0));
            return num.ToString();
        }
        return this.ErrorMessages[this.InvalidValueIndex];
    }

    public string ComputeAtan(string A_0)
    {
        return this.ApplyNumericFunction(A_0, new UnaryFunction(System.Math.Atan)).ToString();
    }

    /// <summary>
    /// Takes exactly two arguments in (x, y) order and returns the angle of the point (x, y) in
    /// radians.
    /// </summary>
    public string ComputeAtan2(string A_0)
    {
        double num3;
        double num4;
        string[] strArray = this.SplitArguments(A_0);
        int length = strArray.GetLength(0);
        if (length == 2)
        {
            if (!double.TryParse(this.EvaluateFormula(strArray[0]), System.Globalization.NumberStyles.Any, null, out num3))
            {
                return this.ErrorMessages[this.InvalidValueIndex];
            }
            if (!double.TryParse(this.EvaluateFormula(strArray[1]), System.Globalization.NumberStyles.Any, null, out num4))
            {
                return this.ErrorMessages[this.InvalidValueIndex];
            }
            // System.Math.Atan2 takes y first, so the second argument goes first. ATAN2(1,1) gives
            // π/4.
            num4 = System.Math.Atan2(num4, num3);
            return num4.ToString();
        }
        // Any argument count other than two returns the message at afop.
        return this.ErrorMessages[this.afop];
    }

    public string ComputeAtanh(string A_0)
    {
        double num;
        if (double.TryParse(this.EvaluateFormula(A_0), System.Globalization.NumberStyles.Any, null, out num))
        {
            double num2 = System.Math.Abs(num);
            // Only |x|<1 is accepted; ±1 and beyond return the invalid-value message.
            if (num2 < 1.0)
            {
                num = (0.5 * System.Math.Sign(num)) * System.Math.Log((1.0 + num2) / (1.0 - num2));
                return num.ToString();
            }
        }
        return this.ErrorMessages[this.InvalidValueIndex];
    }

    /// <summary>
    /// Mean absolute deviation of the numeric values found. For 1, 2 and 6 the mean is 3, the
    /// deviations are 2, 1 and 3, and the result is 2.
    /// </summary>
    public string ComputeAveDev(string A_0)
    {
        double num = 0.0;
        ArrayList list = new ArrayList();
        this.UnquoteName(ref A_0);
        string[] strArray = this.SplitArguments(A_0);
        foreach (string text in strArray)
        {
            if (text.IndexOf(':') > -1)
            {
                string[] strArray2 = this.ExpandRange(text);
                foreach (string text4 in strArray2)
                {
                    string str = text4;
                    try
                    {
                        string str2 = this.EvaluateFormula(str);
                        // Empty and non-numeric results are skipped entirely and are not counted.
                        if (str2.Length > 0)
                        {
                            double num3;
                            if (double.TryParse(str2, System.Globalization.NumberStyles.Any, null, out num3))
                            {
                                num += num3;
                                list.Add(num3);
                            }
                        }
                        continue;
                    }
                    catch (System.Exception exception)
                    {
                        if (this.propagateErrors && (this.GetLastError() != null))
                        {
                            throw this.GetLastError();
                        }
                        return exception.Message;
                    }
                }
                continue;
            }
            string text5;
            try
            {
                text5 = this.EvaluateFormula(text);
            }
            catch (System.Exception exception2)
            {
                if (this.propagateErrors && (this.GetLastError() != null))
                {
                    throw this.GetLastError();
                }
                return exception2.Message;
            }
            if (text5.Length > 0)
            {
                double num4;
                if (double.TryParse(text5, System.Globalization.NumberStyles.Any, null, out num4))
                {
                    num += num4;
                    list.Add(num4);
                }
            }
        }
        // num holds the sum until here; it is reused for the sum of absolute deviations. With no
        // numeric values the method returns "0".
        if (list.Count > 0)
        {
            double num5 = num / list.Count;
            num = 0.0;
            for (int i = 0; i < list.Count; i++)
            {
                num += System.Math.Abs((double) list[i] - num5);
            }
            num /= (double) list.Count;
        }
        return num.ToString();
    }

    /// <summary>
    /// Average in which every non-empty value counts toward the divisor, numeric or not.
    /// </summary>
    public string ComputeAverageA(string A_0)
    {
        double num2;
        double num = 0.0;
        double num3 = 0.0;
        this.UnquoteName(ref A_0);
        string[] strArray = this.SplitArguments(A_0);
        foreach (string text in strArray)
        {
            if (text.IndexOf(':') > -1)
            {
                string[] strArray2 = this.ExpandRange(text);
                for (int i = 0; i < strArray2.Length; i++)
                {
                    string str = strArray2[i];
                    string str2;
                    try
                    {
                        str2 = this.EvaluateFormula(str);
                    }
                    catch (System.Exception exception)
                    {
                        if (this.propagateErrors && (this.GetLastError() != null))
                        {
                            throw this.GetLastError();
                        }
                        return exception.Message;
                    }
                    if (str2.Length > 0)
                    {
                        // The count goes up before parsing, so text adds 0 to the sum but still
                        // counts. With IsLenient, text matching TrueText in any case adds 1: 4,
                        // "x" and TRUE give 5/3.
                        num3++;
                        if (double.TryParse(str2, System.Globalization.NumberStyles.Any, null, out num2))
                        {
                            num += num2;
                        }
                        else if (this.IsLenient && str2.ToLower().Equals(this.TrueText.ToLower()))
                        {
                            num += 1.0;
                        }
                    }
                }
                continue;
            }
            string text3;
            try
            {
                text3 = this.EvaluateFormula(text);
            }
            catch (System.Exception exception2)
            {
                if (this.propagateErrors && (this.GetLastError() != null))
                {
                    throw this.GetLastError();
                }
                return exception2.Message;
            }
            if (text3.Length > 0)
            {
                num3 += 1.0;
                if (double.TryParse(text3, System.Globalization.NumberStyles.Any, null, out num2))
                {
                    num += num2;
                }
                else if (this.IsLenient && text3.ToLower().Equals(this.TrueText.ToLower()))
                {
                    num += 1.0;
                }
            }
        }
        // With no non-empty values num is still 0, so both branches return "0".
        if (num3 > 0.0)
        {
            num /= num3;
            return num.ToString();
        }
        return num.ToString();
    }

    /// <summary>
    /// Plain average: only values that parse as numbers count toward the sum and the divisor.
    /// </summary>
    public string ComputeAverage(string A_0)
    {
        double num3;
        double num = 0.0;
        int num2 = 0;
        this.UnquoteName(ref A_0);
        string[] strArray = this.SplitArguments(A_0);
        foreach (string text in strArray)
        {
            if (text.IndexOf(':') > -1)
            {
                string[] strArray2 = this.ExpandRange(text);
                foreach (string text4 in strArray2)
                {
                    string str = text4;
                    try
                    {
                        string s = this.EvaluateFormula(str);
                        if (s.Length <= 0)
                        {
                            continue;
                        }
                        // These styles accept signs, decimals, thousands separators and exponents,
                        // but not currency symbols or parentheses, which NumberStyles.Any would
                        // also allow.
                        if (double.TryParse(s, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out num3))
                        {
                            num += num3;
                            num2++;
                            continue;
                        }
                        continue;
                    }
                    catch (System.Exception exception)
                    {
                        if (this.propagateErrors && (this.GetLastError() != null))
                        {
                            throw this.GetLastError();
                        }
                        return exception.Message;
                    }
                }
                continue;
            }
            try
            {
                string text3 = this.EvaluateFormula(text);
                if (text3.Length > 0)
                {
                    if (double.TryParse(text3, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out num3))
                    {
                        num += num3;
                        num2++;
                    }
                }
                continue;
            }
            catch (System.Exception exception2)
            {
                if (this.propagateErrors && (this.GetLastError() != null))
                {
                    throw this.GetLastError();
                }
                return exception2.Message;
            }
        }
        // With no numeric values the division is skipped and the result is "0".
        if (num2 > 0)
        {
            num /= num2;
        }
        return num.ToString();
    }

    /// <summary>
    /// Binomial probability with arguments (successes, trials, probability, cumulative).
    /// </summary>
    public string ComputeBinomDist(string A_0)
    {
        double num;
        double num2;
        double num3;
        double num5;
        int index;
        int num8;
        string[] strArray = this.SplitArguments(A_0);
        int length = strArray.GetLength(0);
        // Any argument count other than four returns the default error message.
        if (length != 4)
        {
            return this.ErrorMessages[this.DefaultErrorIndex];
        }
        num5 = 0.0;
        // All four arguments are evaluated before any parsing; exceptions from EvaluateFormula
        // reach the caller uncaught.
        for (index = 0; index < length; index++)
        {
            strArray[index] = this.EvaluateFormula(strArray[index]);
        }
        // A non-numeric first, second or third argument returns "0" rather than an error message.
        if (!double.TryParse(strArray[0], System.Globalization.NumberStyles.Any, null, out num))
        {
            return num5.ToString();
        }
        if (!double.TryParse(strArray[1], System.Globalization.NumberStyles.Any, null, out num2))
        {
            return num5.ToString();
        }
        if (!double.TryParse(strArray[2], System.Globalization.NumberStyles.Any, null, out num3))
        {
            return num5.ToString();
        }
        num8 = 0;
        // The mode is cumulative only when the fourth argument equals TrueText exactly; anything
        // else gives the single-term probability.
        if (strArray[3] == this.TrueText)
        {
            num8 = 1;
        }
        if (num8 == 0)
        {
            // C(trials, successes)·p^k·(1−p)^(n−k). The coefficient uses values truncated to int,
            // while the powers use the parsed doubles. For k=2, n=5 and p=0.5: 10·0.25·0.125 =
            // 0.3125.
            num5 = this.BinomialCoefficient((int) num, (int) num2) * System.Math.Pow(num3, num) * System.Math.Pow((1.0 - num3), (num2 - num));
        }
        else
        {
            // Trials are passed before successes here, which is the reverse of the argument order
            // used by BinomialCoefficient.
            num5 = this.SumBinomialTerms((int) num2, (int) num, num3);
        }
        return num5.ToString();
    }
}
