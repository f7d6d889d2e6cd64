/*
 * Helpers for formula evaluation that scan formula text, expand cell ranges and run numeric
 * routines. FindSeparatorIndex and ScanBalancedSection walk a string while tracking bracket depth.
 * ParseCellRange turns a range reference into a row-by-row list of cell names; BuildRangeText and
 * ParseNumericValues consume that list. LogGamma supports GammaDensity, IntegrateGammaDensity and
 * EvaluateBetaIntegral, and InvertGammaCdf searches over IntegrateGammaDensity for a target value.
 */
using System;
using System.Collections;
using System.Data.SqlTypes;
using MellaRio.Core.Spreadsheet.Collections;
using System.Globalization;
using MellaRio.Calculation;

internal partial class SpreadsheetFunctions : IDisposable
{
    private int FindSeparatorIndex(string A_0)
    {
        int num = 0;
        // Returns early when the separator character is absent, so the scan runs only when a match
        // is possible.
        if (A_0.IndexOf('\u0092') <= -1)
        {
            return -1;
        }
        for (int i = 0; i < A_0.Length; i++)
        {
            char c = A_0[i];
            if (c == this.CloseBracketReplacement)
            {
                num--;
            }
            else if (c == this.afrr)
            {
                num++;
            }
            else if (c == '\u0092' && num == 0)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Advances A_1 to the CloseBracketReplacement that closes the current level, counting each 'q'
    /// as one more level to close. On success it returns true with A_1 on that closing character;
    /// otherwise A_1 ends at A_0.Length and the result is false.
    /// </summary>
    private bool ScanBalancedSection(string A_0, ref int A_1)
    {
        int num = 0;
        bool result = false;
        while (!result && A_1 < A_0.Length)
        {
            char c = A_0[A_1];
            if (c == 'q')
            {
                num++;
            }
            else if (c == this.CloseBracketReplacement)
            {
                if (num == 0)
                {
                    result = true;
                    // Cancels the increment below so A_1 stays on the closing character.
                    A_1--;
                }
                else
                {
                    num--;
                }
            }
            A_1++;
        }
        return result;
    }

    /// <summary>
    /// Searches for x where 1 - num * FCumulative(x, A_1, A_2) equals A_0 within a relative error
    /// of 1e-7. The factor num is built from LogGamma of A_1/2, A_2/2 and their half-sum. The
    /// search makes up to three passes of 100 steps, and each pass halves the start point and the
    /// step. It returns -1 when all three passes fail; a zero A_0 never passes the relative test.
    /// </summary>
    private double EvaluateBetaIntegral(double A_0, int A_1, int A_2)
    {
        double num = System.Math.Exp(this.LogGamma((double)(A_1 + A_2) / 2.0) - this.LogGamma((double)A_1 / 2.0) - this.LogGamma((double)A_2 / 2.0) + (double)A_1 / 2.0 * System.Math.Log((double)A_1 / (double)A_2));
        double num2 = num;
        double num3 = num2 / 2.0;
        double num4 = 0.0;
        double num5 = 1E-07;
        int num6 = 100;
        int num7 = 3;
        while (num6 == 100)
        {
            if (num7 <= 0)
            {
                return -1.0;
            }
            num7--;
            num2 /= 2.0;
            num3 = num2 / 2.0;
            num6 = 0;
            while (num6 < 100)
            {
                num4 = 1.0 - num * this.FCumulative(num2, A_1, A_2);
                if (System.Math.Abs((num4 - A_0) / A_0) < num5)
                {
                    return num2;
                }
                // While the value is above the target, x moves up by the current step. Otherwise
                // the step is halved and x moves down, with the step clamped so x stays positive.
                if (num4 > A_0)
                {
                    num2 += num3;
                }
                else
                {
                    num3 /= 2.0;
                    if (num2 - num3 < 0.0)
                    {
                        num3 = num2 / 2.0;
                    }
                    num2 -= num3;
                }
                num6++;
            }
        }
        return num2;
    }

    /// <summary>
    /// Gamma density with shape A_0 and scale A_1 at A_2, using exp(LogGamma) for the gamma
    /// function. For shape 1, scale 2 and x = 2, it gives e^-1 / 2 ≈ 0.184.
    /// </summary>
    private double GammaDensity(double A_0, double A_1, double A_2)
    {
        return System.Math.Pow(A_2 / A_1, A_0 - 1.0) * System.Math.Exp(-A_2 / A_1) / (A_1 * System.Math.Exp(this.LogGamma(A_0)));
    }

    /// <summary>
    /// Composite Simpson integration of GammaDensity over [0, A_2], doubling the interval count
    /// each pass. It starts with 4 intervals, so h = A_2/4 and the weight h/3 = A_2/12. The sum
    /// includes the endpoint at A_2 but has no term at 0.
    /// </summary>
    private double IntegrateGammaDensity(double A_0, double A_1, double A_2)
    {
        int num = 4;
        double x = A_2 / num;
        double num2 = A_2 / 12.0;
        double y = this.GammaDensity(A_0, A_1, A_2);
        double num3 = 4.0 * (this.GammaDensity(A_0, A_1, x) + this.GammaDensity(A_0, A_1, 3.0 * x));
        double y2 = 2.0 * this.GammaDensity(A_0, A_1, 2.0 * x);
        double num4 = num2 * (y + y2 + num3);
        double num5 = num4;
        double num6 = 1E-07;
        int num7 = 0;
        while (num7 < 30)
        {
            num = num * 2;
            // After doubling, the old odd points become even points, so their weight drops from 4
            // to 2 and the old 4·sum/2 joins the even sum.
            y2 += num3 / 2.0;
            num3 = 0.0;
            x = A_2 / num;
            for (int num8 = 0; num8 < num; num8++)
            {
                // Only odd multiples of the new step are points that were not evaluated before.
                if (num8 % 2 == 1)
                {
                    double x2 = this.GammaDensity(A_0, A_1, x * num8);
                    num3 += x2;
                }
            }
            num3 = 4.0 * num3;
            num2 /= 2.0;
            num4 = num2 * (y + y2 + num3);
            // Stops once the relative change between passes falls below 1e-7. After 30 passes the
            // last estimate is returned.
            if (System.Math.Abs((num4 - num5) / num5) < num6)
            {
                return num4;
            }
            num5 = num4;
            num7++;
        }
        return num4;
    }

    /// <summary>
    /// Finds x whose integral IntegrateGammaDensity(A_1, A_2, x) matches A_0. A_1 is the shape and
    /// A_2 the scale. It uses the same three-pass search as EvaluateBetaIntegral, but x rises while
    /// the integral is below the target.
    /// </summary>
    private double InvertGammaCdf(double A_0, double A_1, double A_2)
    {
        double num;
        // The first guess is the larger of A_1 and A_2 times |ln(that · A_0)|. For A_1 = 2, A_2 =
        // 3 and A_0 = 0.5 this gives 3·ln 1.5 ≈ 1.216, which is halved to 0.608 with a step of
        // 0.304 before the first pass.
        if (A_1 > A_2)
        {
            num = A_2 * System.Math.Abs(System.Math.Log(A_2 * A_0));
        }
        else
        {
            num = A_1 * System.Math.Abs(System.Math.Log(A_1 * A_0));
        }
        if (A_1 == A_2)
        {
            num = A_0;
        }
        double num2 = num / 2.0;
        double num3 = 0.0;
        double num4 = 1E-07;
        int num5 = 100;
        int num6 = 3;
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
                num3 = this.IntegrateGammaDensity(A_1, A_2, num);
                if (System.Math.Abs((num3 - A_0) / A_0) < num4)
                {
                    return num;
                }
                if (num3 < A_0)
                {
                    num += num2;
                }
                else
                {
                    num2 /= 2.0;
                    if (num - num2 < 0.0)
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
    /// Log-gamma via the Stirling series. Inputs below 7 are shifted upward and the log of the
    /// product of the skipped factors is subtracted. For 2.5, the product is 2.5·3.5·4.5·5.5·6.5
    /// and the series is evaluated at 7.5 using powers of 1/x².
    /// </summary>
    private double LogGamma(double A_0)
    {
        double num = A_0;
        double num2 = 0.0;
        if (num < 7.0)
        {
            num2 = num;
            num += 1.0;
            while (num < 7.0)
            {
                num2 *= num;
                num += 1.0;
            }
            num2 = -System.Math.Log(num2);
        }
        double num3 = 1.0 / (num * num);
        return num2 + (num - 0.5) * System.Math.Log(num) - num + SpreadsheetFunctions.StirlingCoefficients[0] + (((-SpreadsheetFunctions.StirlingCoefficients[1] * num3 + SpreadsheetFunctions.StirlingCoefficients[2]) * num3 - SpreadsheetFunctions.StirlingCoefficients[3]) * num3 + SpreadsheetFunctions.StirlingCoefficients[4]) / num;
    }

    public int GetRecordCount()
    {
        return this.afog;
    }

    /// <summary>
    /// Expands A_0 and picks one cell matching afok. For a single-row range, afok's column must lie
    /// between the end columns; for a single-column range, afok's index suffix must lie between the
    /// end suffixes. The result is empty when afok falls outside the range or the range spans
    /// several rows and columns.
    /// </summary>
    private string BuildRangeText(string A_0)
    {
        string result = "";
        string[] array = this.ParseCellRange(A_0);
        int num = array.Length - 1;
        int num2 = this.ParseIndexSuffix(array[0]);
        if (num2 == this.ParseIndexSuffix(array[num]))
        {
            int num5 = this.ParseColumnIndex(array[0]);
            int num6 = this.ParseColumnIndex(array[num]);
            int num7 = this.ParseColumnIndex(this.afok);
            if (num7 >= num5)
            {
                if (num7 <= num6)
                {
                    result = string.Format(RecordTableEnumerator.DecodeString("柗굉겅꓈", 0), Bounds.ToColumnName(num7), num2);
                }
            }
        }
        else
        {
            int num3 = this.ParseColumnIndex(array[0]);
            if (num3 == this.ParseColumnIndex(array[num]))
            {
                int num4 = this.ParseIndexSuffix(array[num]);
                int num8 = this.ParseIndexSuffix(this.afok);
                if (num8 >= num2 && num8 <= num4)
                {
                    result = string.Format(RecordTableEnumerator.DecodeString("柗굉겅꓈", 0), Bounds.ToColumnName(num3), num8);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the cell names covered by A_0. Colons inside quotes are escaped first so they are
    /// not read as range separators. Without a colon, the text is split on ArgumentSeparator or
    /// returned as a single element.
    /// </summary>
    public string[] ParseCellRange(string A_0)
    {
        this.EscapeQuotedColons(ref A_0);
        int num = A_0.IndexOf(':');
        if (num == -1)
        {
            A_0 = A_0.Replace(this.ReplacementSeparator, ':');
            num = A_0.IndexOf(ArgumentSeparator());
            if (num != -1)
            {
                return this.SplitDelimitedText(A_0);
            }
            this.ParseIndexSuffix(A_0);
            this.ParseColumnIndex(A_0);
            string[] array2 = new string[1];
            array2[0] = A_0;
            return array2;
        }
        string str = string.Empty;
        // A section starting at the first '!' is removed from A_0 and kept in str, which is
        // prefixed to every cell name built below.
        int num2 = A_0.IndexOf('!');
        if (num2 > -1)
        {
            int num3 = A_0.IndexOf('!', num2 + 1);
            if (num3 > -1)
            {
                str = A_0.Substring(num2, num3 + 1);
                A_0 = A_0.Replace(str, string.Empty);
                num = A_0.IndexOf(':');
            }
        }
        if (num > 0 && char.IsLetter(A_0[num - 1]))
        {
            // A letter before the colon means the left end has no number. The row bound is afrt,
            // or 50 when afrt is not positive, and IIndexProvider overrides it when afps
            // implements that interface.
            int num4 = (this.afrt > 0) ? this.afrt : 50;
            if (this.afps is IIndexProvider)
            {
                num4 = ((IIndexProvider)this.afps).GetIndex();
            }
            A_0 = A_0.Substring(0, num) + RecordTableEnumerator.DecodeString("GȖ榙檛櫝ঞ", 17) + A_0.Substring(num + 1) + num4.ToString();
            num = A_0.IndexOf(':');
        }
        else if (num > 0 && char.IsDigit(A_0[num - 1]))
        {
            // Walks back over the digits before the colon. If no letter precedes them, the range
            // has only index suffixes, and the column bound comes from afou, 50, or
            // ISupportsColumnCount.
            int num5 = num - 2;
            while (num5 >= 0 && char.IsDigit(A_0[num5]))
            {
                num5--;
            }
            if (num5 == -1 || !char.IsLetter(A_0[num5]))
            {
                int num6 = (this.afou > 0) ? this.afou : 50;
                if (this.afps is ISupportsColumnCount)
                {
                    num6 = ((ISupportsColumnCount)this.afps).GetColumnCount();
                }
                string[] parts = new string[5];
                parts[0] = RecordTableEnumerator.DecodeString("GȖ榙檛櫝ঞ", 17);
                parts[1] = A_0.Substring(0, num);
                parts[2] = RecordTableEnumerator.DecodeString("GȖ榙檛櫝ঞ", 17);
                parts[3] = Bounds.ToColumnName(num6);
                parts[4] = A_0.Substring(num + 1);
                A_0 = string.Concat(parts);
                num = A_0.IndexOf(':');
            }
        }
        int num7 = this.ParseIndexSuffix(A_0.Substring(0, num));
        int num8 = this.ParseColumnIndex(A_0.Substring(0, num));
        int num9 = this.ParseIndexSuffix(A_0.Substring(num + 1, A_0.Length - num - 1));
        int num10 = this.ParseColumnIndex(A_0.Substring(num + 1, A_0.Length - num - 1));
        // Swaps the ends into ascending order. If the ends parse to suffixes 3 and 1 and columns 2
        // and 1, the result has 3×2 = 6 names, listed row by row.
        if (num7 > num9)
        {
            int num11 = num9;
            num9 = num7;
            num7 = num11;
        }
        if (num8 > num10)
        {
            int num12 = num10;
            num10 = num8;
            num8 = num12;
        }
        int num13 = (num9 - num7 + 1) * (num10 - num8 + 1);
        string[] array = new string[num13];
        int num14 = 0;
        for (int i = num7; i <= num9; i++)
        {
            for (int j = num8; j <= num10; j++)
            {
                // An exception while building a name leaves that slot null and the loop continues.
                try
                {
                    array[num14++] = str + Bounds.ToColumnName(j) + i.ToString();
                }
                catch
                {
                }
            }
        }
        return array;
    }

    /// <summary>
    /// Subtracts one from the serial, and a second one when IsDate1904 is set and the value exceeds
    /// 59, then adds that many days to afox. With IsDate1904 set, serial 61 becomes afox plus 59
    /// days.
    /// </summary>
    private DateTime ConvertSerialToDate(int A_0)
    {
        A_0--;
        if (SpreadsheetFunctions.IsDate1904 && A_0 > 59)
        {
            A_0--;
        }
        return this.afox.AddDays(A_0);
    }

    /// <summary>
    /// Resolves each comma-separated part with ParseCellToken and collects the texts that parse as
    /// numbers. Exceptions from ParseCellToken are caught and ignored.
    /// </summary>
    private double[] ParseNumericValues(string A_0)
    {
        double num = 0.0;
        string text = "";
        ArrayList arrayList = new ArrayList();
        this.UnquoteText(ref A_0);
        string[] array = this.SplitDelimitedText(A_0);
        string[] array2 = array;
        for (int i = 0; i < array2.Length; i++)
        {
            string text2 = array2[i];
            if (text2.IndexOf(':') > -1)
            {
                string[] array3 = this.ParseCellRange(text2);
                for (int j = 0; j < array3.Length; j++)
                {
                    string text3 = array3[j];
                    try
                    {
                        text = this.ParseCellToken(text3);
                    }
                    catch
                    {
                    }
                    // Inside a range, empty cells are skipped, while an empty single token adds
                    // 0.0. A null format provider means the current culture's number format is
                    // used.
                    if (text.Length > 0 && double.TryParse(text, NumberStyles.Float | NumberStyles.AllowTrailingSign | NumberStyles.AllowThousands, null, out num))
                    {
                        arrayList.Add(num);
                    }
                }
            }
            else
            {
                try
                {
                    text = this.ParseCellToken(text2);
                }
                catch
                {
                }
                if (text.Length <= 0)
                {
                    arrayList.Add(0.0);
                }
                else if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowTrailingSign | NumberStyles.AllowThousands, null, out num))
                {
                    arrayList.Add(num);
                }
            }
        }
        // The typed ToArray works because every entry added is a boxed double.
        return (double[])arrayList.ToArray(typeof(double));
    }
}
