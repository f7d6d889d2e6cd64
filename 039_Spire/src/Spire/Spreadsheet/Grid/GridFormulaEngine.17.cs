/*
 * Evaluates statistical spreadsheet functions from argument text: the normal density and
 * cumulative probability, its inverse, a confidence margin, a correlation coefficient, and three
 * counts over arguments and expanded ranges. Each public method splits its text on
 * ArgumentSeparator2, resolves every piece through EvaluateFormulaText or EvaluateExpression, and
 * returns a string result or an entry of ErrorMessages. The cumulative probability comes from
 * IntegrateSimpson, which SolveQuantile calls repeatedly while searching for the x that reaches a
 * target probability. The quantile and margin methods both rely on that search.
 */
using System;
using System.Globalization;

namespace Spire.Spreadsheet.Grid {
    
    // Class for internal use for formulas
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        // -------------- SIMPSON INTEGRATION ------------------------
        private double IntegrateSimpson(double x, double mean, double standardDev)
        {
            // Simpson's rule needs an even interval count; doubling it later keeps it even.
            int intervals = 32;
            double lower;
            double upper;
            //-----The interval is symmetric around the mean-------
            if (x > mean) {
                lower = mean - (x - mean);
                upper = x;
            } else {
                lower = x;
                upper = mean + (mean - x);
            }

            double step = (upper - lower) / intervals;
            double third = step / 3d;
            double ends = NormalDensity(lower, mean, standardDev) + NormalDensity(upper, mean, standardDev);
            double odd = 0d;
            // Odd interior points carry weight 4 and even interior points weight 2; the two sums
            // are kept apart so refinement can reuse them.
            for (int i = 1; i < intervals; i += 2) {
                odd += 4d * NormalDensity(lower + i * step, mean, standardDev);
            }

            double even = 0d;
            for (int i = 2; i < intervals; i += 2) {
                even += 2d * NormalDensity(lower + i * step, mean, standardDev);
            }

            double sum = third * (ends + even + odd);
            double previous = sum;
            double precision = 1e-07;
            //------Doubles the intervals until the sum converges------
            for (int iteration = 0; iteration < 20; iteration++) {
                // After doubling, every old point becomes an even point of the finer grid, so the
                // old odd sum (weight 4) is halved into weight 2 and added to even; only the new
                // odd-index points need fresh NormalDensity calls.
                intervals *= 2;
                even += odd / 2d;
                odd = 0d;
                step = (upper - lower) / intervals;
                for (int i = 0; i < intervals; i++) {
                    if (i % 2 == 1) {
                        odd += NormalDensity(lower + step * i, mean, standardDev);
                    }
                }

                odd = 4d * odd;
                third = step / 3d;
                sum = third * (ends + even + odd);
                // Stops once the relative change between successive estimates drops below 1e-7, or
                // after 20 doublings.
                if (System.Math.Abs((sum - previous) / previous) < precision) {
                    break;
                }

                previous = sum;
            }

            // Example with mean 0, sd 1, x 1: the central mass is about 0.6827, and adding half
            // the remaining 0.3173 gives about 0.8413. For x = -1 only that half, about 0.1587, is
            // kept.
            if (x > mean) {
                sum += (1d - sum) / 2d;
            } else {
                sum = (1d - sum) / 2d;
            }

            return sum;
        }

        public string EvaluateIntegral(string expression)
        {
            string[] parameters = expression.Split(new[]{ArgumentSeparator2});
            int length = parameters.GetLength(0);
            // Verifies the number of parameters
            if (length != 4 && length != 3) {
                return ErrorMessages[ArgumentCountIndex];
            }

            bool cumulative = false;
            double result = 0d;
            for (int i = 0; i < length; i++) {
                parameters[i] = EvaluateFormulaText(parameters[i]);
            }

            double x;
            double average;
            double standardDev;
            // A value that does not parse returns "0" rather than an error message.
            if (!double.TryParse(parameters[0], NumberStyles.Any, null, out x)) {
                return result.ToString();
            }

            if (!double.TryParse(parameters[1], NumberStyles.Any, null, out average)) {
                return result.ToString();
            }

            if (!double.TryParse(parameters[2], NumberStyles.Any, null, out standardDev)) {
                return result.ToString();
            }

            if (length != 3) {
                // Cumulative mode is on only when the fourth argument equals DateBasisToken or the
                // string returned by the helper call; any other text gives the density.
                cumulative = parameters[3] == DateBasisToken
                    || parameters[3] == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 16);
            }

            if (cumulative) {
                result = IntegrateSimpson(x, average, standardDev);
            } else {
                result = NormalDensity(x, average, standardDev);
            }

            return result.ToString();
        }

        public string EvaluateQuadrature4(string expression)
        {
            // Appends the helper's string and DateBasisToken before delegating; when that string
            // splits as ArgumentSeparator2, the added fourth argument selects the cumulative
            // branch of EvaluateIntegral.
            expression += XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 4) + DateBasisToken;

            return EvaluateIntegral(expression);
        }

        public string EvaluateQuantile(string expression)
        {
            string[] values = expression.Split(new[]{ArgumentSeparator2});
            int length = values.GetLength(0);
            // verifies the length of the parameters
            if (length != 3) {
                return ErrorMessages[ArgumentCountIndex];
            }

            double result = 0d;
            for (int i = 0; i < length; i++) {
                values[i] = EvaluateFormulaText(values[i]);
            }

            double x;
            double mean;
            double standardDev;
            // The probability must lie strictly between 0 and 1; otherwise result stays 0 and the
            // error below is returned.
            if (double.TryParse(values[0], NumberStyles.Any, null, out x) && x > 0d && x < 1d) {
                if (double.TryParse(values[1], NumberStyles.Any, null, out mean)
                    && double.TryParse(values[2], NumberStyles.Any, null, out standardDev)) {
                    result = SolveQuantile(x, mean, standardDev);
                }
            }

            // A parse failure, an out-of-range probability, the -1 returned by a failed search and
            // any quantile at or below zero all give the ArgumentErrorIndex4 message.
            if (result <= 0d) {
                return ErrorMessages[ArgumentErrorIndex4];
            }

            return result.ToString();
        }

        private double SolveQuantile(double probability, double mean, double standardDev)
        {
            double x;
            //----First try depends on the probability------
            if (probability < 0.05) {
                x = mean - 2d * standardDev;
            } else if (probability < 0.5) {
                x = mean;
            } else if (probability < 0.95) {
                x = mean + 2d * standardDev;
            } else {
                x = mean + 5d * standardDev;
            }

            double step;
            double current;
            double precision = 1e-07;
            int iteration = 100;
            int attempts = 3;
            // Up to three attempts run; a new one begins only when the previous inner loop used
            // all 100 iterations without converging.
            while (iteration == 100 && attempts > 0) {
                attempts--;
                // Each attempt halves x and starts with a step of half the new x, so the example
                // above restarts at 5 with step 2.5.
                x /= 2d;
                step = x / 2d;
                for (iteration = 0; iteration < 100; iteration++) {
                    current = IntegrateSimpson(x, mean, standardDev);
                    if (System.Math.Abs((current - probability) / probability) < precision) {
                        break;
                    }

                    // Below the target the guess moves up by the whole step; above it the step is
                    // halved before moving down, so the search narrows only after an overshoot.
                    if (current < probability) {
                        x += step;
                    } else {
                        step /= 2d;
                        // Caps the step so that a downward move leaves x at no less than half its
                        // value and never below zero.
                        if (x - step < 0d) {
                            step = x / 2d;
                        }

                        x -= step;
                    }
                }
            }

            // An inner loop that broke early leaves iteration under 100 and marks success; -1
            // signals that no attempt converged.
            if (iteration != 100) {
                return x;
            }

            return -1d;
        }

        public string EvaluateQuantilePrecise(string expression)
        {
            // EvaluateQuantile accepts exactly three arguments, so the appended text has to leave
            // that count intact for the call to succeed.
            return EvaluateQuantile(expression + XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 13));
        }

        public string ComputeMarginOfError(string expression)
        {
            string[] values = expression.Split(new[]{ArgumentSeparator2});
            int length = values.GetLength(0);
            // verifies the length of the parameters
            if (length != 3) {
                return ErrorMessages[ArgumentCountIndex];
            }

            double result = 0d;
            for (int i = 0; i < length; i++) {
                values[i] = EvaluateFormulaText(values[i]);
            }

            double alpha;
            double standardDev;
            double size;
            if (!double.TryParse(values[0], NumberStyles.Any, null, out alpha)) {
                return result.ToString();
            }

            if (!double.TryParse(values[1], NumberStyles.Any, null, out standardDev)) {
                return result.ToString();
            }

            if (!double.TryParse(values[2], NumberStyles.Any, null, out size)) {
                return result.ToString();
            }

            // 1 - alpha + alpha/2 is 1 - alpha/2, the upper critical point of the standard normal;
            // alpha 0.05 asks for 0.975, roughly 1.96.
            result = SolveQuantile(1d - alpha + alpha / 2d, 0d, 1d);
            // Scales the critical value by the standard error, e.g. 1.96 * 2 / sqrt(16) = 0.98.
            result = result * standardDev / System.Math.Sqrt(size);
            return result.ToString();
        }

        public string ComputeCorrelation(string expression)
        {
            double[] array1;
            double[] array2;
            double sumArray1;
            double sumArray2;
            double sumMultArray;
            double sumSqArray1;
            double sumSqArray2;
            int i;
            int arrayLength;
            double resultCorrel;
            string[] values = expression.Split(new[]{ArgumentSeparator2});
            // verifies the length of the parameters
            if (values.GetLength(0) != 2) {
                return ErrorMessages[ArgumentCountIndex];
            }

            // Both arguments are parsed into numeric arrays, which must have the same nonzero
            // length.
            array1 = ParseNumericValues(values[0]);
            array2 = ParseNumericValues(values[1]);
            arrayLength = array2.GetLength(0);
            if (arrayLength <= 0 || arrayLength != array1.GetLength(0)) {
                return ErrorMessages[ArgumentCountIndex];
            }

            sumArray1 = 0d;
            sumArray2 = 0d;
            for (i = 0; i < arrayLength; i++) {
                sumArray2 += array2[i];
                sumArray1 += array1[i];
            }

            // The sums become means here, so the second loop works on deviations from the mean.
            sumArray2 /= arrayLength;
            sumArray1 /= arrayLength;
            sumMultArray = 0d;
            sumSqArray2 = 0d;
            sumSqArray1 = 0d;
            for (i = 0; i < arrayLength; i++) {
                double d2 = array2[i] - sumArray2;
                double d1 = array1[i] - sumArray1;
                sumMultArray = sumMultArray + d2 * d1;
                sumSqArray2 = sumSqArray2 + d2 * d2;
                sumSqArray1 = sumSqArray1 + d1 * d1;
            }

            // Pearson's coefficient is the cross-deviation sum over the root of the product of the
            // squared-deviation sums; [1,2,3] against [2,4,6] gives 6 / sqrt(2*8) = 1.
            resultCorrel = sumMultArray / System.Math.Sqrt(sumSqArray2 * sumSqArray1);
            return resultCorrel.ToString();
        }

        public string CountNumericValues(string expression)
        {
            int counter = 0;
            double number;
            string value;
            string[] myList = expression.Split(new[]{ArgumentSeparator2});
            for (int fCounter = 0; fCounter < myList.Length; fCounter++) {
                string text = myList[fCounter];

                // Ranges are expanded to their cells.
                if (text.IndexOf(':') > -1) {
                    string[] array = ExpandRangeReferences2(text);
                    for (int indx = 0; indx < array.Length; indx++) {
                        try {
                            value = EvaluateFormulaText(array[indx]);
                        } catch (Exception error) {
                            // Any evaluation exception ends the count at once and returns the
                            // exception's message instead of a number.
                            return error.Message;
                        }

                        // A cell counts only if its evaluated text is non-empty and parses as a
                        // double.
                        if (value.Length > 0 && double.TryParse(value, NumberStyles.Any, null, out number)) {
                            counter++;
                        }
                    }
                } else {
                    try {
                        value = EvaluateFormulaText(text);
                    } catch (Exception error) {
                        return error.Message;
                    }

                    if (value.Length > 0 && double.TryParse(value, NumberStyles.Any, null, out number)) {
                        counter++;
                    }
                }
            }

            return counter.ToString();
        }

        public string CountMatchingValues(string expression)
        {
            int counter = 0;
            string value;
            string[] myList = expression.Split(new[]{ArgumentSeparator2});
            for (int fCounter = 0; fCounter < myList.Length; fCounter++) {
                string text = myList[fCounter];

                // Ranges are expanded to their cells.
                if (text.IndexOf(':') > -1) {
                    string[] array = ExpandRangeReferences2(text);
                    for (int indx = 0; indx < array.Length; indx++) {
                        try {
                            // This count uses EvaluateExpression with its flag set to true rather
                            // than EvaluateFormulaText, and counts any non-empty result, numeric
                            // or not.
                            value = EvaluateExpression(array[indx], true);
                        } catch (Exception error) {
                            return error.Message;
                        }

                        if (value.Length > 0) {
                            counter++;
                        }
                    }
                } else {
                    try {
                        value = EvaluateExpression(text, true);
                    } catch (Exception error) {
                        return error.Message;
                    }

                    if (value.Length > 0) {
                        counter++;
                    }
                }
            }

            return counter.ToString();
        }

        public string CountEqualValues(string expression)
        {
            int counter = 0;
            // A value consisting only of Delimiter written twice is counted the same as an empty
            // one.
            string emptyText = Delimiter + Delimiter;
            string value;
            string[] myList = expression.Split(new[]{ArgumentSeparator2});
            for (int fCounter = 0; fCounter < myList.Length; fCounter++) {
                string text = myList[fCounter];

                // Ranges are expanded to their cells.
                if (text.IndexOf(':') > -1) {
                    string[] array = ExpandRangeReferences2(text);
                    for (int indx = 0; indx < array.Length; indx++) {
                        try {
                            value = EvaluateFormulaText(array[indx]);
                        } catch (Exception error) {
                            return error.Message;
                        }

                        // Only values that are empty or equal to that doubled Delimiter are
                        // counted.
                        if (value.Length == 0 || value == emptyText) {
                            counter++;
                        }
                    }
                } else {
                    try {
                        value = EvaluateFormulaText(text);
                    } catch (Exception error) {
                        return error.Message;
                    }

                    if (value.Length == 0 || value == emptyText) {
                        counter++;
                    }
                }
            }

            return counter.ToString();
        }
    }
}
