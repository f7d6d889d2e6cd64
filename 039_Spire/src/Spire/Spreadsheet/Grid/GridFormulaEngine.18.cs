/*
 * Implements a set of spreadsheet worksheet functions for the grid formula engine; each takes its
 * raw argument text, splits it on ArgumentSeparator2 and returns either a result string or an
 * entry of ErrorMessages. Most of them pass each argument through EvaluateFormulaText and parse it
 * as a double using the current culture. Several of them return "0" rather than an error when an
 * argument does not parse. ParseBinomialArgs relies on FindSampleSize, which searches over
 * BinomialCumulativeProbability. BetaProbability and InverseBeta both scale the Simpson's-rule
 * integral from IntegrateBetaDensity, and NormalQuantile reaches it through InverseBeta.
 */
using System;
using System.Globalization;

namespace Spire.Spreadsheet.Grid
{
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        /// <summary>
        /// Counts the cells in a range that meet a criterion; the result is returned as a decimal
        /// string. Exactly two arguments are required: the range and the criterion.
        /// </summary>
        public string LookupCellValue(string arguments)
        {
            string[] parts = arguments.Split(ArgumentSeparator2);
            int partCount = parts.GetLength(0);

            if (partCount != 2)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            string range = parts[0];
            string criteria = parts[1];
            string comparisonPrefix = "";

            // A criterion longer than one character that starts with the first character of
            // Delimiter is kept as it is. Any other criterion has every occurrence of Delimiter
            // removed.
            if (criteria.Length > 1 && criteria[0] == Delimiter[0] && comparisonPrefix.IndexOf(criteria[1]) == -1)
            {
                criteria = comparisonPrefix + criteria;
            }
            else
            {
                criteria = criteria.Replace(Delimiter, "");
            }

            // Each expanded cell text has the criterion appended and is then evaluated. For
            // example, cell text A1 with criterion >5 becomes A1>5. A cell counts only when the
            // resolved text equals DateBasisToken exactly.
            string[] cells = this.ExpandRangeReferences2(range);
            int count = 0;
            int cellCount = cells.GetLength(0);
            int index = 0;

            for (; index < cellCount; index++)
            {
                string test = cells[index] + criteria;
                test = this.NormalizeFormula(test);
                test = this.ResolveFormula(test);
                if (test == DateBasisToken)
                {
                    count++;
                }
            }

            return count.ToString();
        }

        /// <summary>
        /// Returns the population covariance, which divides by n and not n-1. For example, {1,2,3}
        /// against {2,4,6} has means 2 and 4, products 2, 0 and 2, a sum of 4, and a result of 4/3.
        /// </summary>
        public string Covariance(string arguments)
        {
            string[] parts = arguments.Split(ArgumentSeparator2);
            int partCount = parts.GetLength(0);

            if (partCount != 2)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            double[] firstValues = this.ParseNumericValues(parts[0]);
            double[] secondValues = this.ParseNumericValues(parts[1]);
            int count = secondValues.GetLength(0);

            // The empty check is made on the second list only. The length comparison that follows
            // then rejects an empty or unequal first list.
            if (count <= 0)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            if (count != firstValues.GetLength(0))
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            double secondMean = 0;
            double firstMean = 0;
            int index = 0;

            for (; index < count; index++)
            {
                secondMean = secondMean + secondValues[index];
                firstMean = firstMean + firstValues[index];
            }

            secondMean = secondMean / count;
            firstMean = firstMean / count;

            double sum = 0;
            int position = 0;

            for (; position < count; position++)
            {
                sum = sum + (secondValues[position] - secondMean) * (firstValues[position] - firstMean);
            }

            double result = sum / count;
            return result.ToString();
        }

        /// <summary>
        /// Requires three arguments: a trial count, a probability and a threshold. Both the
        /// probability and the threshold must lie strictly between 0 and 1, or AltResultIndex is
        /// returned. An unparsable argument yields "0".
        /// </summary>
        public string ParseBinomialArgs(string arguments)
        {
            string[] parts = arguments.Split(ArgumentSeparator2);
            int partCount = parts.GetLength(0);

            if (partCount != 3)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            double trials = 0;
            double probability = 0;
            double alpha = 0;
            int result = 0;
            int index = 0;

            for (; index < partCount; index++)
            {
                parts[index] = this.EvaluateFormulaText(parts[index]);
            }

            if (!double.TryParse(parts[0], NumberStyles.Any, null, out trials))
            {
                return result.ToString();
            }

            if (!double.TryParse(parts[1], NumberStyles.Any, null, out probability))
            {
                return result.ToString();
            }

            if (!double.TryParse(parts[2], NumberStyles.Any, null, out alpha))
            {
                return result.ToString();
            }

            if (!(probability > 0 && probability < 1))
            {
                return ErrorMessages[AltResultIndex];
            }

            if (!(alpha > 0 && alpha < 1))
            {
                return ErrorMessages[AltResultIndex];
            }

            // The trial count is truncated toward zero before the search. FindSampleSize reports a
            // NaN cumulative value as int.MaxValue, which is mapped to ErrorCode30.
            result = this.FindSampleSize((int)trials, probability, alpha);

            if (result == int.MaxValue)
            {
                return ErrorMessages[ErrorCode30];
            }

            return result.ToString();
        }

        /// <summary>
        /// Searches for the point where BinomialCumulativeProbability(trials, k, probability)
        /// crosses alpha, starting from k = trials. It assumes the cumulative value there is 1,
        /// which is why currentProbability starts at 1.
        /// </summary>
        private int FindSampleSize(int trials, double probability, double alpha)
        {
            int current = trials;
            int step = trials;
            double currentProbability = 1;
            double neighbourProbability = 1;

            for (; ; )
            {
                // The step is halved and then incremented, so it never falls to zero. For example,
                // with trials 10 the steps run 6, 4, 3, 2, 2, and so on. Once the step reaches 2
                // it stays at 2, so the neighbour checks below are what end the search.
                step = (step / 2) + 1;

                // When k is at or above alpha, k is returned if k-1 is below alpha but still
                // positive; otherwise the search moves down. When k is below alpha, k+1 is
                // returned if it reaches alpha; otherwise the search moves up.
                if (currentProbability >= alpha)
                {
                    neighbourProbability = this.BinomialCumulativeProbability(trials, current - 1, probability);

                    if (double.IsNaN(neighbourProbability))
                    {
                        return int.MaxValue;
                    }

                    if (neighbourProbability < alpha && neighbourProbability > 0)
                    {
                        return current;
                    }

                    current = current - step;
                }
                else
                {
                    neighbourProbability = this.BinomialCumulativeProbability(trials, current + 1, probability);

                    if (neighbourProbability >= alpha)
                    {
                        current = current + 1;
                        return current;
                    }

                    current = current + step;
                }

                currentProbability = this.BinomialCumulativeProbability(trials, current, probability);

                // The search also ends once k leaves the open range (0, trials). That boundary
                // value is returned as is, and it can be zero, negative or above trials.
                if (current >= trials || current <= 0)
                {
                    return current;
                }
            }
        }

        /// <summary>
        /// Returns the sum of squared differences from the mean. For example, {1,2,3} has mean 2,
        /// so the result is 1+0+1 = 2. An empty list returns the ArgumentCountIndex message.
        /// </summary>
        public string SumSquaredDeviations(string arguments)
        {
            double[] values = this.ParseNumericValues(arguments);
            int count = values.GetLength(0);

            if (count <= 0)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            double mean = 0;
            int index = 0;

            for (; index < count; index++)
            {
                mean = mean + values[index];
            }

            mean = mean / count;

            double sum = 0;
            int position = 0;

            for (; position < count; position++)
            {
                double deviation = values[position] - mean;
                sum = sum + deviation * deviation;
            }

            return sum.ToString();
        }

        /// <summary>
        /// The third argument selects the mode: when it is empty or equals DateBasisToken the
        /// cumulative form is used, and any other value gives the density. For example, x=1 and
        /// lambda=2 give 1-e^-2 ≈ 0.8647 cumulative, or 2e^-2 ≈ 0.2707 as a density.
        /// </summary>
        public string ExponentialDistribution(string arguments)
        {
            string[] parts = arguments.Split(ArgumentSeparator2);
            int partCount = parts.GetLength(0);

            if (partCount != 3)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            double x = 0;
            double lambda = 0;
            double cumulative = 0;
            double result = 0;
            int index = 0;

            for (; index < partCount; index++)
            {
                parts[index] = this.EvaluateFormulaText(parts[index]);
            }

            if (!double.TryParse(parts[0], NumberStyles.Any, null, out x))
            {
                return result.ToString();
            }

            if (!double.TryParse(parts[1], NumberStyles.Any, null, out lambda))
            {
                return result.ToString();
            }

            if (parts[2] == "" || parts[2] == DateBasisToken)
            {
                cumulative = 1;
            }
            else
            {
                cumulative = 0;
            }

            if (cumulative != 0)
            {
                result = 1 - Math.Exp(-lambda * x);
            }
            else
            {
                result = lambda * Math.Exp(-lambda * x);
            }

            return result.ToString();
        }

        /// <summary>
        /// Returns 1 minus scale times the integral of BetaDensity from 0 to x. If LogGamma yields
        /// ln Γ, then scale times that integrand is the F-distribution density, so the result is
        /// the upper-tail probability. The scale uses the parsed doubles, while the integrand
        /// receives the degrees of freedom truncated to int.
        /// </summary>
        public string BetaProbability(string arguments)
        {
            string[] parts = arguments.Split(ArgumentSeparator2);
            int partCount = parts.GetLength(0);

            if (partCount != 3)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            double x = 0;
            double degreesOfFreedom1 = 0;
            double degreesOfFreedom2 = 0;
            double result = 0;
            int index = 0;

            for (; index < partCount; index++)
            {
                parts[index] = this.EvaluateFormulaText(parts[index]);
            }

            if (!double.TryParse(parts[0], NumberStyles.Any, null, out x))
            {
                return result.ToString();
            }

            if (!double.TryParse(parts[1], NumberStyles.Any, null, out degreesOfFreedom1))
            {
                return result.ToString();
            }

            if (!double.TryParse(parts[2], NumberStyles.Any, null, out degreesOfFreedom2))
            {
                return result.ToString();
            }

            double scale = Math.Exp(this.LogGamma((degreesOfFreedom1 + degreesOfFreedom2) / 2) - this.LogGamma(degreesOfFreedom1 / 2) - this.LogGamma(degreesOfFreedom2 / 2) + degreesOfFreedom1 / 2 * Math.Log(degreesOfFreedom1 / degreesOfFreedom2));
            result = 1 - scale * this.IntegrateBetaDensity(x, (int)degreesOfFreedom1, (int)degreesOfFreedom2);

            return result.ToString();
        }

        /// <summary>
        /// Computes the unnormalised integrand x^((d1-2)/2) / (1 + d1·x/d2)^((d1+d2)/2). It carries
        /// no constant factor; callers multiply by their own scale.
        /// </summary>
        private double BetaDensity(double x, int degreesOfFreedom1, int degreesOfFreedom2)
        {
            double density = Math.Pow(x, (degreesOfFreedom1 - 2) / 2d) / Math.Pow(1 + (degreesOfFreedom1 * x / degreesOfFreedom2), (degreesOfFreedom1 + degreesOfFreedom2) / 2d);
            return density;
        }

        /// <summary>
        /// Applies composite Simpson's rule from 0 to upperLimit, starting with 32 intervals. The
        /// rule weights odd points by 4, even points by 2 and the ends by 1, then multiplies the
        /// total by step/3.
        /// </summary>
        private double IntegrateBetaDensity(double upperLimit, int degreesOfFreedom1, int degreesOfFreedom2)
        {
            int intervals = 32;
            double lower = 0;
            double upper = upperLimit;
            double step = (upper - lower) / intervals;

            double third = step / 3;
            double ends = this.BetaDensity(lower, degreesOfFreedom1, degreesOfFreedom2) + this.BetaDensity(upper, degreesOfFreedom1, degreesOfFreedom2);
            double oddSum = 0;
            int oddIndex = 1;

            for (; oddIndex < intervals; oddIndex = oddIndex + 2)
            {
                oddSum = oddSum + 4 * this.BetaDensity(lower + (oddIndex * step), degreesOfFreedom1, degreesOfFreedom2);
            }

            double evenSum = 0;
            int evenIndex = 2;

            for (; evenIndex < intervals; evenIndex = evenIndex + 2)
            {
                evenSum = evenSum + 2 * this.BetaDensity(lower + (evenIndex * step), degreesOfFreedom1, degreesOfFreedom2);
            }

            double result = third * (ends + evenSum + oddSum);
            double previous = result;
            double tolerance = .0000001;
            int iterations = 0;

            // Each pass doubles the interval count, up to 20 times. The old odd points become the
            // new even points, so evenSum gains oddSum/2, which converts their weight from 4 to 2.
            // Only the new odd midpoints are then evaluated. The loop stops once the relative
            // change falls below 1e-7.
            for (; iterations < 20; )
            {
                intervals = intervals * 2;
                evenSum = evenSum + (oddSum / 2);
                oddSum = 0;
                step = (upper - lower) / intervals;
                int index = 0;

                for (; index < intervals; index++)
                {
                    if (index % 2 == 1)
                    {
                        oddSum = oddSum + this.BetaDensity(lower + step * index, degreesOfFreedom1, degreesOfFreedom2);
                    }
                }

                oddSum = 4 * oddSum;
                third = step / 3;
                result = third * (ends + evenSum + oddSum);

                if (Math.Abs((result - previous) / previous) < tolerance)
                {
                    break;
                }

                previous = result;
                iterations = iterations + 1;
            }

            return result;
        }

        /// <summary>
        /// Searches for the x at which 1 - scale·integral equals probability; this is the inverse
        /// of BetaProbability's formula. It returns -1 if all three restarts run out.
        /// </summary>
        private double InverseBeta(double probability, int degreesOfFreedom1, int degreesOfFreedom2)
        {
            double scale = Math.Exp(this.LogGamma((degreesOfFreedom1 + degreesOfFreedom2) / 2d) - this.LogGamma(degreesOfFreedom1 / 2d) - this.LogGamma(degreesOfFreedom2 / 2d) + degreesOfFreedom1 / 2d * Math.Log((double)degreesOfFreedom1 / (double)degreesOfFreedom2));
            double x = scale;
            double delta = x / 2;
            double current = 0;
            double tolerance = .0000001;
            int iterations = 100;
            int restarts = 3;

            // Setting iterations to 100 forces the first pass of this loop. The outer loop repeats
            // only when the inner loop has used all 100 steps without converging. Each repeat
            // halves the starting x and resets delta to x/2.
            for (; iterations == 100; )
            {
                if (restarts <= 0)
                {
                    x = -1;
                    return x;
                }

                restarts = restarts - 1;
                x = x / 2;
                delta = x / 2;
                iterations = 0;

                for (; iterations < 100; )
                {
                    current = 1 - scale * this.IntegrateBetaDensity(x, degreesOfFreedom1, degreesOfFreedom2);
                    if (Math.Abs((current - probability) / probability) < tolerance)
                    {
                        break;
                    }

                    // The tail value falls as x grows. So a value above the target moves x up by
                    // delta, while a value at or below it halves delta and moves x down. Delta is
                    // clamped to x/2 when needed, so x stays positive.
                    if (current > probability)
                    {
                        x = x + delta;
                    }
                    else
                    {
                        delta = delta / 2;
                        if (x - delta < 0)
                        {
                            delta = x / 2;
                        }

                        x = x - delta;
                    }

                    iterations = iterations + 1;
                }
            }

            return x;
        }

        /// <summary>
        /// Despite its name, this function delegates to InverseBeta, passing the probability and
        /// the two degrees of freedom truncated to int. The probability must lie strictly between 0
        /// and 1.
        /// </summary>
        public string NormalQuantile(string arguments)
        {
            string[] parts = arguments.Split(ArgumentSeparator2);
            int partCount = parts.GetLength(0);

            if (partCount != 3)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            double probability = 0;
            double degreesOfFreedom1 = 0;
            double degreesOfFreedom2 = 0;
            double result = 0;
            int index = 0;

            for (; index < partCount; index++)
            {
                parts[index] = this.EvaluateFormulaText(parts[index]);
            }

            if (double.TryParse(parts[0], NumberStyles.Any, null, out probability)
                && probability > 0
                && probability < 1
                && double.TryParse(parts[1], NumberStyles.Any, null, out degreesOfFreedom1)
                && double.TryParse(parts[2], NumberStyles.Any, null, out degreesOfFreedom2))
            {
                result = this.InverseBeta(probability, (int)degreesOfFreedom1, (int)degreesOfFreedom2);
            }

            // A result of zero or less is reported as the ArgumentErrorIndex4 message. This covers
            // an argument that failed to parse (result stays 0), a probability outside (0,1), and
            // InverseBeta's -1.
            if (result <= 0)
            {
                return ErrorMessages[ArgumentErrorIndex4];
            }

            return result.ToString();
        }

        /// <summary>
        /// Computes 0.5·ln((1+v)/(1-v)). For example, v=0.5 gives 0.5·ln 3 ≈ 0.5493. Values outside
        /// the open range (-1,1), including ±1, leave the result at 0, and a non-numeric argument
        /// also returns "0".
        /// </summary>
        public string FisherZTransform(string arguments)
        {
            string[] parts = arguments.Split(ArgumentSeparator2);
            int partCount = parts.GetLength(0);

            if (partCount != 1)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            double value = 0;
            double result = 0;
            string text = this.EvaluateFormulaText(parts[0]);

            if (!double.TryParse(text, NumberStyles.Any, null, out value))
            {
                return result.ToString();
            }

            if (value > -1)
            {
                if (value < 1)
                {
                    result = 0.5 * Math.Log((1 + value) / (1 - value));
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Computes the hyperbolic tangent as (e^(2v) - 1)/(e^(2v) + 1). For example, v=0 gives 0
        /// and v=1 gives about 0.7616. A non-numeric argument returns "0".
        /// </summary>
        public string HyperbolicTangent2(string arguments)
        {
            string[] parts = arguments.Split(ArgumentSeparator2);
            int partCount = parts.GetLength(0);

            if (partCount != 1)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            double value = 0;
            double result = 0;
            string text = this.EvaluateFormulaText(parts[0]);

            if (!double.TryParse(text, NumberStyles.Any, null, out value))
            {
                return result.ToString();
            }

            double exponent = Math.Exp(2 * value);
            result = (exponent - 1) / (exponent + 1);
            return result.ToString();
        }
    }
}
