/*
 * Implements numeric spreadsheet functions that each take their raw argument text and return the
 * result as a string. Most split that text with SplitDelimitedText or ParseCellRange, resolve each
 * piece through ParseCellToken, and read numbers with double.TryParse. Bad input is not thrown:
 * most methods return an entry of the shared afpl table indexed by ResultIndex for a wrong
 * argument count, ErrorIndex for an unparsable number, or afrd. A few instead return "0" or an
 * exception message. Apart from those fields, only TrueText and rethrowErrors are shared state, so
 * the methods can be called in any order.
 */
using System;
using System.Xml.XPath;
using System.Globalization;
using System.Runtime;
using MellaRio.Core;



internal partial class SpreadsheetFunctions : IDisposable
{
    /// <summary>
    /// Returns the rank of a value within a set as a fraction from 0 to 1. Arguments are the set,
    /// the value and an optional digit count.
    /// </summary>
    public string ComputePercentile(string A_0) {
        string[] strArray = this.SplitDelimitedText (A_0);
        int length = strArray.Length;
        if (length != 2 && length != 3) {
            return this.afpl [this.ResultIndex];
        }
        // Default digit count when no third argument is given.
        double num4 = 3.0;
        string s = this.ParseCellToken (strArray [1]);
        double d;
        if (!double.TryParse (s, NumberStyles.Any, null, out d)) {
            return this.afpl [this.ErrorIndex];
        }
        if (length == 3) {
            s = this.ParseCellToken (strArray [2]);
            // The digit count must parse as an integer and be at least 1.
            if (!double.TryParse (s, NumberStyles.Integer, null, out num4) || num4 < 1.0) {
                return this.afpl [this.ErrorIndex];
            }
        }
        double[] values = this.ParseNumericValues (strArray [0]);
        int j = values.Length;
        // Sorting lets the scan stop at the first element above the value.
        Array.Sort (values);
        // Stays 1.0 when no element exceeds the value, including for an empty set.
        double num8 = 1.0;
        for (int k = 0; k < j; k++) {
            if (values [k] > d) {
                int num2 = 0;
                while (num2 + k < j && values [num2 + k] == d) {
                    num2++;
                }
                // Rank of the element just before index k, counted over j-1 gaps. For {1,2,3,4,5}
                // and value 2, k is 2 and this gives 1/4 = 0.25.
                num8 = (double)(k - 1) / (double)(k + j - k - num2 - 1);
                // When the value lies strictly between two neighbours, this interpolates linearly
                // between their ranks. For {1,2,3,4,5} and value 2.5: k=2, num8=0.25 and
                // num7=2/4=0.5. That gives 0.5 + (0.25-0.5)*(1-0.5/1) = 0.375.
                if (k > 0 && values [k - 1] < d) {
                    double num7 = (double)k / (double)(j - 1);
                    num8 = num7 + (num8 - num7) * (1.0 - (d - values [k - 1]) / (values [k] - values [k - 1]));
                }
                break;
            }
        }
        // The format is eight '0' placeholders followed by num4 '#' placeholders, so a count of 3
        // gives "00000000###".
        string s2 = new string ('0', 8) + new string ('#', (int)num4);
        return num8.ToString (s2);
    }
    /// <summary>
    /// Multiplies the num3 integers ending at num4, which is n!/(n-k)!. For 5 and 2 the loop runs i
    /// = 4..5 and returns 20.
    /// </summary>
    public string ComputeRangeProduct(string A_0) {
        string[] strArray = this.SplitDelimitedText (A_0);
        if (strArray.Length != 2) {
            return this.afpl [this.afrd];
        }
        double num;
        double num2;
        if (!double.TryParse (this.ParseCellToken (strArray [0]), NumberStyles.Any, null, out num)) {
            return this.afpl [this.ErrorIndex];
        }
        if (!double.TryParse (this.ParseCellToken (strArray [1]), NumberStyles.Any, null, out num2)) {
            return this.afpl [this.ErrorIndex];
        }
        // The 0.1 added before truncation keeps a value like 4.9999999 from truncating to 4. The
        // cast then truncates toward zero.
        int num3 = (int)(num2 + 0.1);
        int num4 = (int)(num + 0.1);
        double num5 = 1.0;
        // When the second argument rounds to 0 the loop is empty and the result is 1.
        for (int i = num4 - num3 + 1; i <= num4; i++) {
            num5 *= i;
        }
        return num5.ToString ();
    }
    public string ComputePi(string A_0) { return Math.PI.ToString(); }
    /// <summary>
    /// Evaluates the annuity payment formula. Arguments are rate, period count, present value,
    /// optional future value (default 0) and optional timing flag (default 0).
    /// </summary>
    public string ComputeBondPrice(string A_0) {
        string[] strArray = this.SplitDelimitedText (A_0);
        if (strArray.Length != 5 && strArray.Length != 4 && strArray.Length != 3) {
            return this.afpl [this.ResultIndex];
        }
        double num;
        double num2;
        double num3;
        double num4 = 0.0;
        double num5 = 0.0;
        for (int i = 0; i < strArray.Length; i++) {
            strArray [i] = this.ParseCellToken (strArray [i]);
        }
        if (!double.TryParse (strArray [0], NumberStyles.Any, null, out num)) {
            return this.afpl [this.ErrorIndex];
        }
        if (!double.TryParse (strArray [1], NumberStyles.Any, null, out num2)) {
            return this.afpl [this.ErrorIndex];
        }
        if (!double.TryParse (strArray [2], NumberStyles.Any, null, out num3)) {
            return this.afpl [this.ErrorIndex];
        }
        if (strArray.Length > 3 && !double.TryParse (strArray [3], NumberStyles.Any, null, out num4)) {
            return this.afpl [this.ErrorIndex];
        }
        if (strArray.Length > 4 && !double.TryParse (strArray [4], NumberStyles.Any, null, out num5)) {
            return this.afpl [this.ErrorIndex];
        }
        // Any flag whose magnitude exceeds 0.5 means payment at the start of each period; anything
        // else means the end.
        if (Math.Abs (num5) > 0.5) {
            num5 = 1.0;
        } else {
            num5 = 0.0;
        }
        // For rate 0.1, 2 periods and value 100, num7 is 1.21 and the result is 0.1*121/(1*-0.21)
        // ≈ -57.62. A rate of 0 makes both numerator and denominator 0, giving NaN.
        double num7 = Math.Pow (1.0 + num, num2);
        double num11 = num * (num4 + num3 * num7) / ((1.0 + num * num5) * (1.0 - num7));
        return num11.ToString ();
    }
    /// <summary>
    /// Computes a Poisson probability from a count, a mean and a cumulative flag. It returns "0"
    /// rather than an error entry when the count or mean does not parse.
    /// </summary>
    public string ComputePoissonProbability(string A_0) {
        string[] strArray = this.SplitDelimitedText (A_0);
        if (strArray.Length != 3) {
            return this.afpl [this.ResultIndex];
        }
        double num5 = 0.0;
        for (int i = 0; i < strArray.Length; i++) {
            strArray [i] = this.ParseCellToken (strArray [i]);
        }
        double num;
        if (!double.TryParse (strArray [0], NumberStyles.Any, null, out num)) {
            return num5.ToString ();
        }
        double num2;
        if (!double.TryParse (strArray [1], NumberStyles.Any, null, out num2)) {
            return num5.ToString ();
        }
        double d;
        // Only text equal to TrueText selects the cumulative form; any other text selects the
        // single-point form.
        if (strArray [2] == this.TrueText) {
            d = 1;
        } else {
            d = 0;
        }
        double num6 = d;
        // The count is truncated toward zero before use.
        int num3 = (int)num;
        if (num6 == 0.0) {
            double num4 = 1.0;
            // Builds k! starting from 1, so counts of 0 and 1 both use 1.
            for (int i = 2; i <= num3; i++) {
                num4 *= i;
            }
            num5 = Math.Exp (-num2) * Math.Pow (num2, num3) / num4;
        } else {
            double num7 = 1.0;
            double num8 = 0.0;
            double num9 = 1.0;
            int num10 = 0;
            // Sums mean^i / i! for i = 0..k, with num7 holding i! and num9 holding mean^i. For k=1
            // and mean 2 the sum is 1 + 2 = 3, giving e^-2 * 3 ≈ 0.406.
            while (num10 <= num3) {
                num8 += num9 / num7;
                num7 *= num10 + 1;
                num9 *= num2;
                num10++;
            }
            num5 = Math.Exp (-num2) * num8;
        }
        return num5.ToString ();
    }
    /// <summary>
    /// Raises the first of two operands to the power of the second.
    /// </summary>
    public string ComputeReferencePower(string A_0) {
        double num = 0.0;
        // Non-empty text that starts with a non-letter and has neither the argument separator nor
        // ':' is rejected before range parsing.
        if (A_0.Length > 0 && !char.IsLetter (A_0 [0]) && A_0.IndexOfAny (new char[] { ArgumentSeparator (), ':' }) == -1) {
            return this.afpl [this.afrd];
        }
        string[] array = this.ParseCellRange (A_0);
        if (array.Length != 2) {
            return this.afpl [this.afrd];
        }
        string s;
        string value;
        try {
            s = this.ParseCellToken (array [0]);
            value = this.ParseCellToken (array [1]);
        } catch (Exception ex) {
            // With rethrowErrors set, the stored error replaces the caught one. Otherwise the
            // exception message becomes the cell result.
            if (this.rethrowErrors && this.LastError () != null) {
                throw this.LastError ();
            }
            return ex.Message;
        }
        double a;
        // These styles allow signs, decimals, thousands separators and exponents, but not currency
        // symbols or parentheses. A failed parse returns "0".
        if (!double.TryParse (s, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out a))
            return num.ToString ();
        double num3;
        if (!double.TryParse (value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num3))
            return num.ToString ();
        num = Math.Pow (a, num3);
        return num.ToString ();
    }
    /// <summary>
    /// Evaluates the same payment formula as ComputeBondPrice, taking the third argument as the
    /// exponent, the fourth as present value, and the optional fifth and sixth as future value and
    /// timing flag. It then subtracts the value returned by CalculateCashFlowMeasure for the same
    /// argument text.
    /// </summary>
    public string ComputeSecurityYield(string A_0) {
        string[] strArray = this.SplitDelimitedText (A_0);
        if (strArray.Length != 6 && strArray.Length != 5 && strArray.Length != 4) {
            return this.afpl [this.ResultIndex];
        }
        double num;
        double num2;
        double num3;
        double num4 = 0.0;
        double num5 = 0.0;
        double num6 = 0.0;
        int num8 = 0;
        while (num8 < strArray.Length) {
            strArray [num8] = this.ParseCellToken (strArray [num8]);
            num8++;
        }
        if (!double.TryParse (strArray [0], NumberStyles.Any, null, out num)) {
            return this.afpl [this.ErrorIndex];
        }
        if (!double.TryParse (strArray [1], NumberStyles.Any, null, out num2)) {
            return this.afpl [this.ErrorIndex];
        }
        if (!double.TryParse (strArray [2], NumberStyles.Any, null, out num3)) {
            return this.afpl [this.ErrorIndex];
        }
        if (!double.TryParse (strArray [3], NumberStyles.Any, null, out num4)) {
            return this.afpl [this.ErrorIndex];
        }
        if (strArray.Length > 4 && !double.TryParse (strArray [4], NumberStyles.Any, null, out num5)) {
            return this.afpl [this.ErrorIndex];
        }
        if (strArray.Length > 5 && !double.TryParse (strArray [5], NumberStyles.Any, null, out num6)) {
            return this.afpl [this.ErrorIndex];
        }
        if (Math.Abs (num6) > 0.5) {
            num6 = 1.0;
        } else {
            num6 = 0.0;
        }
        double num7 = Math.Pow (1.0 + num, num3);
        double num10 = num * (num5 + num4 * num7) / ((1.0 + num * num6) * (1.0 - num7));
        double num11 = 0.0;
        // An unparsable result from CalculateCashFlowMeasure leaves num11 at 0, so nothing is
        // subtracted.
        double.TryParse (this.CalculateCashFlowMeasure (A_0), NumberStyles.Any, null, out num11);
        double num9 = num10 - num11;
        return num9.ToString ();
    }
    /// <summary>
    /// Sums values that fall in an inclusive range. The third argument is the lower bound and the
    /// optional fourth is the upper bound.
    /// </summary>
    public string ComputeCumulativeSum(string A_0) {
        string[] strArray = this.SplitDelimitedText (A_0);
        if (strArray.Length != 3 && strArray.Length != 4) {
            return this.afpl [this.ResultIndex];
        }
        string s = this.ParseCellToken (strArray [2]);
        double num;
        if (!double.TryParse (s, NumberStyles.Any, null, out num)) {
            return this.afpl [this.ErrorIndex];
        }
        // With only three arguments the upper bound equals the lower, so only values equal to it
        // are counted.
        double num2 = num;
        if (strArray.Length == 4) {
            s = this.ParseCellToken (strArray [3]);
            // A failed parse here sets the upper bound to 0, because TryParse writes 0 on failure.
            double.TryParse (s, NumberStyles.Any, null, out num2);
        }
        double[] array = this.ParseNumericValues (strArray [1]);
        double[] array2 = this.ParseNumericValues (strArray [1]);
        int num3 = array2.Length;
        if (num3 != array.Length) {
            return this.afpl [this.ResultIndex];
        }
        double num4 = 0.0;
        // For values {1,5,9} and bounds 2..9 the sum is 5 + 9 = 14.
        for (int i = 0; i < num3; i++) {
            double num5 = array2 [i];
            if (num5 >= num && num5 <= num2) {
                num4 += array [i];
            }
        }
        return num4.ToString ();
    }
    /// <summary>
    /// Multiplies every numeric cell in the arguments, expanding any piece containing ':' as a
    /// range.
    /// </summary>
    public string ComputeProductOfCells(string A_0) {
        double num = 1.0;
        bool flag = true;
        this.UnquoteText (ref A_0);
        string[] array = this.SplitDelimitedText (A_0);
        for (int i = 0; i < array.Length; i++) {
            string s = array [i];
            if (s.IndexOf (':') > -1) {
                string[] array2 = this.ParseCellRange (s);
                for (int j = 0; j < array2.Length; j++) {
                    string text;
                    try {
                        text = this.ParseCellToken (array2 [j]);
                    } catch (Exception ex) {
                        return ex.Message;
                    }
                    double num2;
                    // Empty or non-numeric cells are skipped rather than treated as errors.
                    if (text.Length > 0 && double.TryParse (text, NumberStyles.Any, null, out num2)) {
                        num *= num2;
                        flag = false;
                    }
                }
            } else {
                string text;
                try {
                    text = this.ParseCellToken (s);
                } catch (Exception ex) {
                    return ex.Message;
                }
                double num2;
                if (text.Length > 0 && double.TryParse (text, NumberStyles.Any, null, out num2)) {
                    num *= num2;
                    flag = false;
                }
            }
        }
        // When no numeric cell was found, this returns the helper's value instead of the untouched
        // product 1.
        if (flag) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", 10);
        }
        return num.ToString ();
    }
}
