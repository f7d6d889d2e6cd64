/*
 * Implements worksheet functions for the grid formula engine. Each public method takes the raw
 * argument text, splits it on ArgumentSeparator2, evaluates each piece through EvaluateFormulaText
 * or EvaluateExpression, and returns the result as a string; bad argument counts or values return
 * text from ErrorMessages. The averaging and mean functions expand any argument containing a colon
 * into cell references with ExpandRangeReferences2. The gamma functions form one chain: LogGamma
 * feeds GammaDensity, IntegrateSimpson2 integrates that density from zero to a bound, and
 * SolveRoot searches for the bound whose integral matches a target probability.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Spire.Spreadsheet.Grid
{
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        public string WeekdayFromSerial(string StrExcute)
        {
            // Takes a serial and an optional return type; anything other than one or two arguments
            // is an argument-count error.
            string[] Strchars = StrExcute.Split(new char[] { ArgumentSeparator2 });
            int iallcount = Strchars.GetLength(0);
            if (iallcount != 1 && iallcount != 2)
                return ErrorMessages[ArgumentCountIndex];

            double returnType = 1d;
            double weekday = 0d;
            double serial;
            // An unparsable serial or return type yields "0" rather than an error.
            if (!double.TryParse(EvaluateFormulaText(Strchars[0]), NumberStyles.Any, null, out serial))
                return weekday.ToString();
            if (iallcount != 1 && !double.TryParse(EvaluateFormulaText(Strchars[1]), NumberStyles.Any, null, out returnType))
                return weekday.ToString();

            // The serial is truncated to a whole day, so any time-of-day fraction is ignored.
            DateTime date = ToDateSerial((int)serial);
            weekday = (int)date.DayOfWeek;
            // DayOfWeek counts Sunday as 0, so type 1 gives Sunday=1 through Saturday=7.
            if (returnType == 1d)
            {
                weekday++;
            }
            else
            {
                // Any other type maps Sunday to 7 so Monday=1; type 3 then subtracts one, giving
                // Monday=0 and Sunday=6. Types other than 1 and 3 all behave like type 2.
                if (weekday == 0d)
                    weekday = 7d;
                if (returnType == 3d)
                    weekday--;
            }
            return weekday.ToString();
        }

        public string ExtractYear(string StrExcute)
        {
            double year = 1d;
            string text = EvaluateFormulaText(StrExcute);
            // A fixed token is stripped from the evaluated text before parsing.
            text = text.Replace(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 0), "");
            double serial;
            DateTime date;
            // Numeric text is treated as a day serial; otherwise the text is parsed as a date
            // string, and failure returns the AltResultIndex error.
            if (double.TryParse(text, NumberStyles.Any, null, out serial))
            {
                date = ToDateSerial((int)serial);
                year = date.Year;
            }
            else
            {
                if (!DateTime.TryParse(text, out date))
                    return ErrorMessages[AltResultIndex];
                year = date.Year;
            }
            return year.ToString();
        }

        /// <summary>
        /// Returns the mean absolute distance of the numeric arguments from their mean. Example: 2,
        /// 4 and 9 average 5, the distances 3, 1 and 4 sum to 8, and the result is 8/3.
        /// </summary>
        public string AverageAbsoluteDeviation(string StrExcute)
        {
            double d0 = 0d;
            // Values are kept because the mean is only known after the first pass, and the second
            // pass needs each value again.
            ArrayList ALnum = new ArrayList();
            string[] Strchars = StrExcute.Split(new char[] { ArgumentSeparator2 });
            double d;

            for (int InCount = 0; InCount < Strchars.Length; InCount++)
            {
                string StrDIV = Strchars[InCount];
                if (StrDIV.IndexOf(':') > -1)
                {
                    string[] colums = ExpandRangeReferences2(StrDIV);
                    for (int j = 0; j < colums.Length; j++)
                    {
                        string str;
                        try
                        {
                            str = EvaluateFormulaText(colums[j]);
                        }
                        catch (Exception ex)
                        {
                            // An evaluation exception ends the whole function and its message
                            // becomes the result.
                            return ex.Message;
                        }
                        // Blank and non-numeric cells are skipped and do not count toward the
                        // divisor.
                        if (str.Length <= 0)
                            continue;
                        if (!double.TryParse(str, NumberStyles.Any, null, out d))
                            continue;
                        d0 += d;
                        ALnum.Add(d);
                    }
                }
                else
                {
                    string str;
                    try
                    {
                        str = EvaluateFormulaText(StrDIV);
                    }
                    catch (Exception ex)
                    {
                        return ex.Message;
                    }
                    if (str.Length <= 0)
                        continue;
                    if (!double.TryParse(str, NumberStyles.Any, null, out d))
                        continue;
                    d0 += d;
                    ALnum.Add(d);
                }
            }

            // With no numeric values the result stays "0".
            if (ALnum.Count > 0)
            {
                double average = d0 / ALnum.Count;
                d0 = 0d;
                for (int InCount = 0; InCount < ALnum.Count; InCount++)
                {
                    d0 += Math.Abs((double)ALnum[InCount] - average);
                }
                d0 /= ALnum.Count;
            }
            return d0.ToString();
        }

        public string Average(string StrExcute)
        {
            double cn = 0d;
            int cn1 = 0;
            string[] Strchars = StrExcute.Split(new char[] { ArgumentSeparator2 });
            double DGridNum;

            for (int InCount = 0; InCount < Strchars.Length; InCount++)
            {
                string StrDIV = Strchars[InCount];
                if (StrDIV.IndexOf(':') > -1)
                {
                    string[] colums = ExpandRangeReferences2(StrDIV);
                    for (int InColCount = 0; InColCount < colums.Length; InColCount++)
                    {
                        string str;
                        try
                        {
                            // EvaluateExpression is called with true here, unlike the other
                            // aggregates, which use EvaluateFormulaText.
                            str = EvaluateExpression(colums[InColCount], true);
                        }
                        catch (Exception ex)
                        {
                            return ex.Message;
                        }
                        if (str.Length <= 0)
                            continue;
                        // Every non-blank result counts in the divisor, even when it does not
                        // parse. Example: 4, a text cell and 8 give 12/3 = 4.
                        cn1++;
                        if (double.TryParse(str, NumberStyles.Any, null, out DGridNum))
                            cn += DGridNum;
                    }
                }
                else
                {
                    string str;
                    try
                    {
                        str = EvaluateExpression(StrDIV, true);
                    }
                    catch (Exception ex)
                    {
                        return ex.Message;
                    }
                    if (str.Length <= 0)
                        continue;
                    cn1++;
                    if (double.TryParse(str, NumberStyles.Any, null, out DGridNum))
                        cn += DGridNum;
                }
            }

            // With no non-blank arguments the result is "0" instead of a division by zero.
            if (cn1 > 0)
                cn /= cn1;
            return cn.ToString();
        }

        /// <summary>
        /// Computes the natural log of the gamma function with an asymptotic series in 1/Z whose
        /// coefficients come from ConstantValues; the series is only evaluated once Z is at least
        /// 7.
        /// </summary>
        private double LogGamma(double a)
        {
            double Z = a;
            double P = 0d;
            // For small arguments the recurrence is used: ln Γ(a) = ln Γ(Z) − ln(a·(a+1)·…·(Z−1)).
            // Example: a=2.5 gives P=2.5·3.5·4.5·5.5·6.5 and Z=7.5.
            if (Z < 7d)
            {
                P = Z;
                Z++;
                while (Z < 7d)
                {
                    P *= Z;
                    Z++;
                }
                P = -Math.Log(P);
            }
            double r = 1d / (Z * Z);
            return P + (Z - 0.5) * Math.Log(Z) - Z + ConstantValues[0]
                + (((-ConstantValues[1] * r + ConstantValues[2]) * r - ConstantValues[3]) * r + ConstantValues[4]) / Z;
        }

        public string EvaluateLogGamma(string StrExcute)
        {
            double dEk = 0d;
            // The negated comparison rejects zero, negatives and NaN alike.
            if (!double.TryParse(EvaluateFormulaText(StrExcute), NumberStyles.Any, null, out dEk) || !(dEk > 0d))
                return ErrorMessages[AltResultIndex];
            dEk = LogGamma(dEk);
            return dEk.ToString();
        }

        /// <summary>
        /// Searches for y such that the gamma integral from 0 to y with shape a and scale p equals
        /// the probability x, to a relative tolerance of 1e-7. Returns -1 after three unconverged
        /// attempts.
        /// </summary>
        private double SolveRoot(double x, double a, double p)
        {
            double y;
            // The starting guess depends on which parameter is larger; equal parameters start from
            // x itself.
            if (a > p)
                y = p * Math.Abs(Math.Log(p * x));
            else
                y = a * Math.Abs(Math.Log(a * x));
            if (a == p)
                y = x;

            double step = y / 2d;
            double y2 = 0d;
            double e = 1e-07;
            int count = 100;
            int ct = 3;

            // count reaching 100 means the inner search did not converge; each retry halves the
            // starting point again, and ct limits this to three tries.
            while (count == 100)
            {
                if (ct <= 0)
                    return -1d;
                ct--;
                y /= 2d;
                step = y / 2d;
                count = 0;
                while (count < 100)
                {
                    y2 = IntegrateSimpson2(a, p, y);
                    // The relative error divides by x, so x must be non-zero; the caller keeps it
                    // strictly between 0 and 1.
                    if (Math.Abs((y2 - x) / x) < e)
                        break;
                    // Below target the guess moves forward by the current step; above target the
                    // step is halved before stepping back.
                    if (y2 < x)
                    {
                        y += step;
                    }
                    else
                    {
                        step /= 2d;
                        // The step is clamped so y stays positive.
                        if (y - step < 0d)
                            step = y / 2d;
                        y -= step;
                    }
                    count++;
                }
            }
            return y;
        }

        /// <summary>
        /// Integrates GammaDensity from 0 to y with Simpson's rule, doubling the interval count
        /// until the relative change falls below 1e-7 or after 30 doublings.
        /// </summary>
        private double IntegrateSimpson2(double a, double x, double y)
        {
            int N = 4;
            double h = y / N;
            // g is h/3 for the initial N=4, the Simpson weight factor.
            double g = y / 12d;
            // The endpoint sum S holds only the value at y.
            double S = GammaDensity(a, x, y);
            double S1 = 4d * (GammaDensity(a, x, h) + GammaDensity(a, x, 3d * h));
            double g1 = 2d * GammaDensity(a, x, 2d * h);
            double result = g * (S + g1 + S1);
            double previous = result;
            double B = 1e-07;

            for (int u = 0; u < 30; u++)
            {
                N *= 2;
                // After doubling, the old odd points become even points: S1 held four times their
                // sum, so half of it adds the factor of two Simpson uses for even points.
                g1 += S1 / 2d;
                S1 = 0d;
                h = y / N;
                for (int k = 0; k < N; k++)
                {
                    // Only the odd indices are the newly added midpoints, such as 1, 3, 5 and 7
                    // when N becomes 8.
                    if (k % 2 == 1)
                        S1 += GammaDensity(a, x, h * k);
                }
                S1 = 4d * S1;
                g /= 2d;
                result = g * (S + g1 + S1);
                if (Math.Abs((result - previous) / previous) < B)
                    break;
                previous = result;
            }
            return result;
        }

        private double GammaDensity(double a, double b, double c)
        {
            // Evaluates (c/b)^(a−1)·e^(−c/b)/(b·Γ(a)), the gamma density with shape a and scale b
            // at c, using LogGamma for Γ(a).
            return Math.Pow(c / b, a - 1d) * Math.Exp(-c / b) / (b * Math.Exp(LogGamma(a)));
        }

        public string GammaDistributionValue(string StrExcute)
        {
            // Takes x, shape, scale and an optional cumulative flag; every argument is evaluated
            // before parsing.
            string[] Strchars = StrExcute.Split(new char[] { ArgumentSeparator2 });
            int iallcount = Strchars.GetLength(0);
            if (iallcount != 4 && iallcount != 3)
                return ErrorMessages[ArgumentCountIndex];

            double fb, alpha, beta;
            double cumulative = 0d;
            double fq = 0d;
            for (int fa = 0; fa < iallcount; fa++)
            {
                Strchars[fa] = EvaluateFormulaText(Strchars[fa]);
            }

            // An unparsable numeric argument returns "0".
            if (!double.TryParse(Strchars[0], NumberStyles.Any, null, out fb))
                return fq.ToString();
            if (!double.TryParse(Strchars[1], NumberStyles.Any, null, out alpha))
                return fq.ToString();
            if (!double.TryParse(Strchars[2], NumberStyles.Any, null, out beta))
                return fq.ToString();

            if (iallcount != 3)
            {
                // The flag enables the cumulative result only when it equals DateBasisToken or a
                // second fixed token; any other text, or no fourth argument, gives the density.
                if (Strchars[3] == DateBasisToken
                    || Strchars[3] == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 19))
                    cumulative = 1d;
                else
                    cumulative = 0d;
            }

            if (cumulative != 0d)
                fq = IntegrateSimpson2(alpha, beta, fb);
            else
                fq = GammaDensity(alpha, beta, fb);
            return fq.ToString();
        }

        /// <summary>
        /// Takes a probability, a shape and a scale. The second argument goes to SolveRoot's shape
        /// parameter and the third to its scale parameter, despite the local variable names.
        /// </summary>
        public string SolveRootValue(string StrExcute)
        {
            string[] Strchars = StrExcute.Split(new char[] { ArgumentSeparator2 });
            int iallcount = Strchars.GetLength(0);
            if (iallcount != 3)
                return ErrorMessages[ArgumentCountIndex];

            double fb, alpha, beta;
            double fq = 0d;
            for (int fa = 0; fa < iallcount; fa++)
            {
                Strchars[fa] = EvaluateFormulaText(Strchars[fa]);
            }

            // The probability must lie strictly between 0 and 1; any failed check leaves fq at 0.
            if (double.TryParse(Strchars[0], NumberStyles.Any, null, out fb) && fb > 0d && fb < 1d
                && double.TryParse(Strchars[1], NumberStyles.Any, null, out beta)
                && double.TryParse(Strchars[2], NumberStyles.Any, null, out alpha))
            {
                fq = SolveRoot(fb, beta, alpha);
            }

            // Both a failed parse and SolveRoot's -1 result end here as the ArgumentErrorIndex4
            // error.
            if (fq <= 0d)
                return ErrorMessages[ArgumentErrorIndex4];
            return fq.ToString();
        }

        /// <summary>
        /// Multiplies all numeric arguments and takes the count-th root. Example: 2 and 8 give
        /// 16^(1/2) = 4.
        /// </summary>
        public string GeometricMean(string StrExcute)
        {
            double es = 1d;
            int es1 = 0;
            string[] Strchars = StrExcute.Split(new char[] { ArgumentSeparator2 });
            double DGridNum;

            for (int InCount = 0; InCount < Strchars.Length; InCount++)
            {
                string Desc = Strchars[InCount];
                if (Desc.IndexOf(':') > -1)
                {
                    string[] colums = ExpandRangeReferences2(Desc);
                    for (int InColCount = 0; InColCount < colums.Length; InColCount++)
                    {
                        string str;
                        try
                        {
                            str = EvaluateFormulaText(colums[InColCount]);
                        }
                        catch (Exception ex)
                        {
                            return ex.Message;
                        }
                        if (str.Length <= 0)
                            continue;
                        // Non-numeric and blank results are skipped and do not increase the root's
                        // count.
                        if (!double.TryParse(str, NumberStyles.Any, null, out DGridNum))
                            continue;
                        es1++;
                        es *= DGridNum;
                    }
                }
                else
                {
                    string str;
                    try
                    {
                        str = EvaluateFormulaText(Desc);
                    }
                    catch (Exception ex)
                    {
                        return ex.Message;
                    }
                    if (str.Length <= 0)
                        continue;
                    if (!double.TryParse(str, NumberStyles.Any, null, out DGridNum))
                        continue;
                    es1++;
                    es *= DGridNum;
                }
            }

            // With no numeric values the result is "1", the starting product.
            if (es1 > 0)
                es = Math.Pow(es, 1d / es1);
            return es.ToString();
        }
    }
}
