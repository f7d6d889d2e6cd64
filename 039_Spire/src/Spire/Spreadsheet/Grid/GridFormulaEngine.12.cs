/*
 * Numeric spreadsheet functions for the grid formula engine, each taking its whole argument list
 * as one string. A method splits the string on ArgumentSeparator2 and rejects a piece count
 * outside its range with an ErrorMessages entry. It then passes the pieces through
 * EvaluateFormulaText and parses the results with NumberStyles.Any under the current culture. It
 * returns either the computed double's ToString or another ErrorMessages entry. Most omitted
 * optional arguments stay 0, and a timing flag is squeezed to 0 or 1. SumDiscountedCashFlows also
 * expands ranges through ExpandRangeReferences2, and ComputeRateDifference calls
 * ComputeModifiedDuration on the same input string.
 */
using System;
using System.Linq;
using System.Globalization;
using System.ComponentModel.Design;
using System.Windows.Controls;
using Spire.Spreadsheet.Grid;

namespace Spire.Spreadsheet.Grid
{
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        /// <summary>
        /// Solves for the exponent n in (1+x)^n by dividing the log of (d·(1+x·g) − f·x)/(d·(1+x·g)
        /// + e·x) by log(1+x). Example: x=0.1, d=−200, e=1000, with f and g omitted, gives a ratio
        /// of −200/−100 = 2, and log10(2)/log10(1.1) ≈ 7.27. A ratio of zero or below makes
        /// Math.Log10 give −∞ or NaN, and x=0 divides by log10(1)=0. These come back as the text of
        /// that double, not as an error entry.
        /// </summary>
        public string ComputeLogRate(string argsexp)
        {
            double x = 0;
            double d = 0;
            double e = 0;
            double f = 0;
            double g = 0;
            double h = 0;
            int count = 0;
            string[] expstr = argsexp.Split(ArgumentSeparator2);
            //参数个数
            int argscount = expstr.GetLength(0);//参数个数
            if (argscount < 3 || argscount > 5)
            {
                return ErrorMessages[ArgumentCountIndex];
            }
            //将各参数值替换为公式值[数组]
            while (count < argscount)
            {
                // Evaluation happens in place, so the TryParse calls below see computed text
                // rather than the raw expressions.
                expstr[count] = this.EvaluateFormulaText(expstr[count]);
                count++;
            }
            if (!double.TryParse(expstr[0], NumberStyles.Any, null, out x) || !double.TryParse(expstr[1], NumberStyles.Any, null, out d) || !double.TryParse(expstr[2], NumberStyles.Any, null, out e))
            {
                return ErrorMessages[AltResultIndex];
            }
            // The fourth and fifth arguments must parse only when present; otherwise f and g keep
            // their 0 defaults.
            if (argscount > 3 && !double.TryParse(expstr[3], NumberStyles.Any, null, out f))
            {
                return ErrorMessages[AltResultIndex];
            }
            if (argscount > 4 && !double.TryParse(expstr[4], NumberStyles.Any, null, out g))
            {
                return ErrorMessages[AltResultIndex];
            }
            // Any timing value with magnitude above 0.5 counts as 1 and anything else as 0, so 0.3
            // gives 0 and −1 gives 1. The result scales the payment term by (1 + x).
            g = Math.Abs(g) > 0.5 ? 1 : 0;
            //Math.Log10(123)以10为底的对数
            h = Math.Log10((d * (1 + x * g) - f * x) / (d * (1 + x * g) + e * x)) / Math.Log10(1 + x);
            return h.ToString();
        }

        /// <summary>
        /// Sums every parsable value after the rate, each divided by one more power of (1+m) than
        /// the previous one. Example: m=0.1 with values 110 and 121 gives 110/1.1 + 121/1.21 = 100
        /// + 100 = 200. The power advances only on values that parse, so a text or blank cell in
        /// the middle leaves no gap in the exponents.
        /// </summary>
        public string SumDiscountedCashFlows(string argsexp)
        {
            double j = 0;
            double k = 1;
            double m = 0;
            double p = 0;
            int p1 = 0;
            string p2 = "";
            string p3 = "";
            string[] o = { };
            int p4 = 0;

            string[] expstr = argsexp.Split(ArgumentSeparator2);
            //参数个数
            int argscount = expstr.GetLength(0);//参数个数
            // An argument count below 2 is rejected, and so is a rate that does not parse.
            if (argscount < 2)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            // Only the rate is evaluated up front; the remaining values are evaluated one at a
            // time inside the loop.
            if (!double.TryParse(EvaluateFormulaText(expstr[0]), NumberStyles.Any, null, out m))
            {
                return ErrorMessages[AltResultIndex];
            }
            for (p1 = 1; p1 < argscount; p1++)
            {
                p2 = expstr[p1];
                // An argument containing ':' is treated as a range and expanded by
                // ExpandRangeReferences2 into single references, evaluated in the returned order.
                // Any other argument is evaluated as one value.
                if (p2.IndexOf(':') > -1)
                {
                    o = ExpandRangeReferences2(p2);
                    for (p4 = 0; p4 < o.Length; p4++)
                    {
                        p3 = o[p4];
                        if (double.TryParse(EvaluateFormulaText(p3), NumberStyles.Any, null, out p))
                        {
                            // k holds (1+m)^n for the n-th parsed value. Multiplying before
                            // dividing means even the first value is discounted once. A rate of −1
                            // makes k zero, and the division then gives infinity.
                            k *= (1 + m);
                            j += p / k;
                        }
                    }
                }
                else
                {
                    if (double.TryParse(EvaluateFormulaText(p2), NumberStyles.Any, null, out p))
                    {
                        k *= (1 + m);
                        j += p / k;
                    }
                }
            }

            return j.ToString();
        }

        /// <summary>
        /// Computes x·(f + e·(1+x)^d) / ((1+x·g)·(1 − (1+x)^d)). Example: x=0.1, d=2, e=1000 gives
        /// (1+x)^d = 1.21, a numerator of 0.1·1210 = 121 and a denominator of −0.21, for a result
        /// of about −576.19. With x=0 both numerator and denominator are 0, so the text of NaN is
        /// returned.
        /// </summary>
        public string ComputeAnnuityRate(string argsexp)
        {
            double x = 0;
            int i = 0;
            double d = 0;
            double e = 0;
            double f = 0;
            double g = 0;
            double h = 0;
            string[] expstr = argsexp.Split(ArgumentSeparator2);//数据栈分解
            //参数个数
            int argscount = expstr.GetLength(0);//参数个数
            //1.有效参数个数检测
            if (argscount < 3 || argscount > 5)
            {
                return ErrorMessages[ArgumentCountIndex];
            }
            //将各参数值替换为公式值[数组]
            while (i < argscount)
            {
                expstr[i] = this.EvaluateFormulaText(expstr[i]);
                i++;
            }

            if (!double.TryParse(expstr[0], NumberStyles.Any, null, out x) || !double.TryParse(expstr[1], NumberStyles.Any, null, out d) || !double.TryParse(expstr[2], NumberStyles.Any, null, out e))
            {
                return ErrorMessages[AltResultIndex];//失败则返回错误结果
            }
            if (argscount > 3 && !double.TryParse(expstr[3], NumberStyles.Any, null, out f))
            {
                return ErrorMessages[AltResultIndex];
            }
            if (argscount > 4 && !double.TryParse(expstr[4], NumberStyles.Any, null, out g))
            {
                return ErrorMessages[AltResultIndex];
            }
            g = Math.Abs(g) > 0.5 ? 1 : 0;

            double dcalc = Math.Pow(1 + x, d);
            h = x * (f + e * dcalc) / ((1 + x * g) * (1 - dcalc));
            return h.ToString();
        }

        /// <summary>
        /// Builds the same payment-style expression as ComputeAnnuityRate from arguments 0, 2, 3, 4
        /// and 5. It then subtracts the parsed result of ComputeModifiedDuration on the same
        /// argument string.
        /// </summary>
        public string ComputeRateDifference(string argsexp)
        {
            double i = 0;
            double l = 0;
            double m = 0;
            double n = 0;
            double g = 0;
            double h = 0;
            int count = 0;
            string[] expstr = argsexp.Split(ArgumentSeparator2);//数据栈分解
            //参数个数
            int argscount = expstr.GetLength(0);
            if (argscount < 4 || argscount > 6)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            //将各参数值替换为公式值[数组]
            while (count < argscount)
            {
                expstr[count] = this.EvaluateFormulaText(expstr[count]);
                count++;
            }

            if (!double.TryParse(expstr[0], NumberStyles.Any, null, out i) || !double.TryParse(expstr[1], NumberStyles.Any, null, out l) || !double.TryParse(expstr[2], NumberStyles.Any, null, out m) || !double.TryParse(expstr[3], NumberStyles.Any, null, out n))
            {
                return ErrorMessages[AltResultIndex];
            }
            if (argscount > 4 && !double.TryParse(expstr[4], NumberStyles.Any, null, out g))
            {
                return ErrorMessages[AltResultIndex];
            }
            if (argscount > 5 && !double.TryParse(expstr[5], NumberStyles.Any, null, out h))
            {
                return ErrorMessages[AltResultIndex];
            }
            // Here the sixth argument is the timing flag, so h, not g, is reduced to 0 or 1. g is
            // the additive term beside n·(1+i)^m.
            h = Math.Abs(h) > 0.5 ? 1 : 0;

            double x = 0;
            double dcalc = Math.Pow(1 + i, m);
            x = i * (g + n * dcalc) / ((1 + i * h) * (1 - dcalc));
            double dx = 0;
            // argsexp, not the evaluated expstr, is passed, so the callee splits and evaluates
            // every argument itself. TryParse writes 0 to dx when it fails, so an error entry from
            // that call leaves x unchanged.
            double.TryParse(ComputeModifiedDuration(argsexp), NumberStyles.Any, null, out dx);
            x = x - dx;

            return x.ToString();
        }

        /// <summary>
        /// Present value from rate, period count, payment, optional future value and timing. An
        /// unparsable optional argument returns the error entry.
        /// </summary>
        public string ComputeSolvedRate(string argsexp)
        {
            double i = 0;
            double d = 0;
            double e = 0;
            double f = 0;
            double g = 0;
            int l = 0;
            string[] j = argsexp.Split(ArgumentSeparator2);//数据栈分解

            //参数个数
            int argscount = j.GetLength(0);//参数个数
            if (argscount < 3 || argscount > 5)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            //将各参数值替换为公式值[数组]
            while (l < argscount)
            {
                j[l] = this.EvaluateFormulaText(j[l]);
                l++;
            }

            if (!double.TryParse(j[0], NumberStyles.Any, null, out i) || !double.TryParse(j[1], NumberStyles.Any, null, out d) || !double.TryParse(j[2], NumberStyles.Any, null, out e))
            {
                return ErrorMessages[AltResultIndex];
            }
            // Given the count is already limited to 3..5, these tests match the > 3 and > 4 tests
            // in the other methods.
            if (argscount >= 4 && !double.TryParse(j[3], NumberStyles.Any, null, out f))
            {
                return ErrorMessages[AltResultIndex];
            }
            if (argscount == 5 && !double.TryParse(j[4], NumberStyles.Any, null, out g))
            {
                return ErrorMessages[AltResultIndex];
            }
            g = Math.Abs(g) > 0.5 ? 1 : 0;

            double y = Math.Pow(1 + i, d);
            // Example: i=0.1, d=2, e=−100, f=0, g=0 gives y = 1.21, a numerator of −100·(−0.21) =
            // 21 and a denominator of 0.121, for a result of about 173.55. With i=0 both parts are
            // 0 and the text of NaN is returned.
            double x = (e * (1 + i * g) * (1 - y) - i * f) / (i * y);
            return x.ToString();
        }

        /// <summary>
        /// Finds the rate h at which h·(f + m·(1+h)^i) / ((1+h·g)·(1 − (1+h)^i)) equals l, using
        /// Newton's method. The start is h = 0.1 or the sixth argument. Argument order here is
        /// count i, target l, then m, f and timing g.
        /// </summary>
        public string SolveRateNewton(string argsexp)
        {
            double i = 0;
            double l = 0;
            double m = 0;
            double f = 0;
            double g = 0;
            double h = 0.1;//默认初值
            int j = 0;
            int k = 0;
            string[] expstr = argsexp.Split(ArgumentSeparator2);
            //参数个数
            int argscount = expstr.GetLength(0);//参数个数
            if (argscount < 3 || argscount > 6)
            {
                return ErrorMessages[ArgumentCountIndex];
            }
            while (k < argscount)
            {
                expstr[k] = this.EvaluateFormulaText(expstr[k]);
                k++;
            }
            if (!double.TryParse(expstr[0], NumberStyles.Any, null, out i) || !double.TryParse(expstr[1], NumberStyles.Any, null, out l) || !double.TryParse(expstr[2], NumberStyles.Any, null, out m))
            {
                return ErrorMessages[AltResultIndex];
            }
            if (argscount > 3 && !double.TryParse(expstr[3], NumberStyles.Any, null, out f))
            {
                return ErrorMessages[AltResultIndex];
            }
            if (argscount > 4 && !double.TryParse(expstr[4], NumberStyles.Any, null, out g))
            {
                return ErrorMessages[AltResultIndex];
            }
            if (argscount > 5 && !double.TryParse(expstr[5], NumberStyles.Any, null, out h))
            {
                return ErrorMessages[AltResultIndex];
            }
            g = Math.Abs(g) > 0.5 ? 1 : 0;

            double delta;

            for (j = 0; j < 20; j++)
            {
                //牛顿法解方程 x0-f(x)/f'(x) 公式
                double a10 = Math.Abs(h + 1);
                // The base is |h+1| so that Math.Pow stays real if an iterate drops below −1. z is
                // the factor (1+h)^(i−1) used in the derivative terms.
                double y = Math.Pow(a10, i);
                double z = Math.Pow(a10, i - 1);
                double a = h * (f + m * y);
                double b = (1 + h * g) * (1 - y);
                double c = f + m * (y + h * i * z);
                // c and dx are the derivatives of the numerator a and the denominator b with
                // respect to h, so d is the quotient-rule derivative of a/b.
                double dx = ((1 + h * g) * -i * z + (1 - y) * g);
                double d = (c * b - a * dx) / (b * b);//求导
                double e = l - a / b;//计算
                // With F(h) = l − a/b, F′ = −d, so the Newton step −F/F′ is e/d. If b or d is zero
                // the step is NaN or infinite. For example, a guess of 0 gives a = b = 0; NaN then
                // spreads through h, the tolerance test never passes, and the loop ends in the
                // error entry.
                delta = e / d;
                // The small step is still added before breaking, so the returned h includes the
                // last correction. Breaking keeps j below 20.
                if (Math.Abs(delta) < 0.0000001)
                {
                    h += delta;
                    break;
                }
                h += delta;
            }
            // j reaches 20 only when all twenty steps ran without a step smaller than 1e−7.
            if (j >= 20)
            {
                return ErrorMessages[AltResultIndex];
            }
            return h.ToString();
        }

        /// <summary>
        /// Requires exactly three arguments and returns (x − d) / e, so x=1000, d=100, e=10 gives
        /// 90. A zero e yields the text of infinity or NaN.
        /// </summary>
        public string ComputeSimpleRatio(string argsexp)
        {
            double x = 0;
            double d = 0;
            double e = 0;
            double f = 0;
            int i = 0;
            string[] expstr = argsexp.Split(ArgumentSeparator2);//数据栈分解
            //参数个数
            int argscount = expstr.GetLength(0);//参数个数
            if (argscount != 3)
            {
                // A wrong count here uses ErrorCode12 rather than ArgumentCountIndex.
                return ErrorMessages[ErrorCode12];
            }

            //将各参数值替换为公式值[数组]
            while (i < argscount)
            {
                expstr[i] = this.EvaluateFormulaText(expstr[i]);
                i++;
            }

            if (!double.TryParse(expstr[0], NumberStyles.Any, null, out x) || !double.TryParse(expstr[1], NumberStyles.Any, null, out d) || !double.TryParse(expstr[2], NumberStyles.Any, null, out e))
            {
                return ErrorMessages[AltResultIndex];
            }

            f = (x - d) / e;
            return f.ToString();
        }

        /// <summary>
        /// Returns (s − d)·(e − f + 1)·2 / (e·(e + 1)) for exactly four arguments. Example: s=1000,
        /// d=100, e=5, f=1 gives 900·5·2/30 = 300. With f=5 the factor e − f + 1 is 1, giving 60.
        /// An e of 0 or −1 makes the divisor zero.
        /// </summary>
        public string ComputeArithmeticGradient(string argsexp)
        {
            double s = 0;
            double d = 0;
            double e = 0;
            double f = 0;
            double g = 0;
            int argscount = 0;

            string[] expstr = argsexp.Split(ArgumentSeparator2);//数据栈分解
            //参数个数
            argscount = expstr.GetLength(0);//参数个数
            if (argscount != 4)
            {
                return ErrorMessages[ArgumentCountIndex];
            }
            int start = 0;

            while (start < argscount)
            {
                expstr[start] = this.EvaluateFormulaText(expstr[start]);
                start++;
            }

            if (!double.TryParse(expstr[0], NumberStyles.Any, null, out s) || !double.TryParse(expstr[1], NumberStyles.Any, null, out d) || !double.TryParse(expstr[2], NumberStyles.Any, null, out e) || !double.TryParse(expstr[3], NumberStyles.Any, null, out f))
            {
                return ErrorMessages[AltResultIndex];
            }

            g = ((s - d) * (e - f + 1) * 2 / (e * (e + 1)));
            return g.ToString();
        }
    }
}
