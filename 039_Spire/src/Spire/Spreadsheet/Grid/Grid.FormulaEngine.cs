/*
 * Spreadsheet statistical functions, each taking one argument string, splitting it on
 * ArgumentSeparator2 and turning the pieces into numbers through EvaluateFormulaText or
 * ParseNumericValues before computing a result that is returned as text. Argument-count and parse
 * problems come back as entries from ErrorMessages, except in the three estimate methods, which
 * return "0" when an argument does not parse. MaxOfRange and MinOfRange walk their arguments
 * themselves, expanding colon ranges cell by cell and returning an exception message if evaluating
 * a cell throws. The methods share no fields of their own and can be called in any order.
 */
using System;
using System.Collections;



namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Summary description for GridFormulaEngine.
    /// </summary>
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        /// <summary>
        /// Expects three arguments in the order target x, known y values, known x values, and fits
        /// a least-squares line through the known pairs to predict y at the target x.
        /// </summary>
        public string LinearForecast( string v_AllCellData )
        {
            double M1, M2, sumX, sumY, tempX, tempA, tempB;
            double[] nY;
            double[] nX;
            int i;

            string[] AllCellData = v_AllCellData.Split(ArgumentSeparator2);
            int aryCount = AllCellData.GetLength(0);

            if (aryCount != 3)
                return ErrorMessages[ArgumentCountIndex];

            // The target x may itself be a formula or reference, so it is evaluated before being
            // parsed.
            string newValue = EvaluateFormulaText(AllCellData[0]);
            double tempValue;
            if (double.TryParse(newValue,System.Globalization.NumberStyles.Any,null,out tempValue) == false)
                return ErrorMessages[AltResultIndex];

            nY = ParseNumericValues(AllCellData[1]);
            nX = ParseNumericValues(AllCellData[2]);
            int n = nX.GetLength(0);

            // An empty known-x list is reported as an argument-count error rather than a numeric
            // one.
            if (n <= 0)
                return ErrorMessages[ArgumentCountIndex];

            // Each known y must pair with a known x, so lists of different lengths are rejected.
            if (nY.GetLength(0) != n)
                return ErrorMessages[ArgumentCountIndex];

            sumX = 0;
            sumY = 0;
            for (i = 0; i < n; i++)
            {
                sumX += nX[i];
                sumY += nY[i];
            }
            // sumX and sumY now hold the means of x and y rather than their sums.
            sumX /= n;
            sumY /= n;

            tempA = 0;
            tempB = 0;
            // Accumulates the covariance numerator in tempA and the x spread in tempB; the 1/n
            // factors cancel in the slope, so they are never applied.
            for (i = 0; i < n; i++)
            {
                tempX = nX[i] - sumX;
                tempA += tempX * (nY[i] - sumY);
                tempB += tempX * tempX;
            }

            // Slope and intercept, then the prediction; e.g. x = {1,2,3}, y = {2,4,6} gives means
            // 2 and 4, tempA = 4, tempB = 2, slope 2, intercept 0, so a target of 5 yields "10".
            M1 = tempA / tempB;
            M2 = sumY - M1 * sumX;
            double outvar = M2 + M1 * tempValue;

            return outvar.ToString();
        }

        /// <summary>
        /// Returns the sum of squared deviations from the mean divided by count - 1; e.g. {2,4,6}
        /// has mean 4, squares 4 + 0 + 4 = 8, result 4.
        /// </summary>
        private double SampleVariance(double[] Values)
        {
            double variance, tempDiff;
            int i;

            double aveValue = 0;
            int count = Values.GetLength(0);

            for (i = 0; i < count; i++)
            {
                aveValue += Values[i];
            }
            aveValue /= count;

            variance = 0;
            for (i = 0; i < count; i++)
            {
                tempDiff = (Values[i] - aveValue) * (Values[i] - aveValue);
                variance += tempDiff;
                
            }
            return variance / (count - 1);
            
        }

        public string Kurtosis(string v_AllCellData)
        {
            double Variance;

            double[] Values = ParseNumericValues(v_AllCellData);
            int count = Values.GetLength(0);

            // The formula below divides by (n - 1)(n - 2)(n - 3), so at least four values are
            // required.
            if (count <= 3)
                return ErrorMessages[ArgumentCountIndex];

            double averageValue = 0;
            // StandardDeviation returns the divisor used for the standardized deviations and
            // supplies the mean through its out parameter.
            Variance = StandardDeviation(Values, out averageValue);

            double sumTemp2 = 0;
            for (int i = 0; i < count; i++)
            {
                // Raises each standardized deviation to the fourth power and sums them.
                double a = Math.Pow((Values[i] - averageValue) / Variance, 4);
                sumTemp2 += a;
            }

            double n = count;
            // Scales the sum by n(n+1)/((n-1)(n-2)(n-3)) and subtracts 3(n-1)²/((n-2)(n-3)); for n
            // = 4 these factors are 20/6 and 13.5.
            double outvar = n * (n + 1) / ((n - 1) * (n - 2) * (n - 3)) * sumTemp2 -
                3 * (n - 1) * (n - 1) / ((n - 2) * (n - 3));

            return outvar.ToString();
        }

        public string KthLargest(string v_AllCellData)
        {
            double i;
            double[] i2;
            int i21;

            // Expects the data set first and the rank k second.
            string[] AllCellData = v_AllCellData.Split(ArgumentSeparator2);

            //Check number of value passing in Formula
            int aryCount = AllCellData.GetLength(0);
            if (aryCount != 2)
                return ErrorMessages[ArgumentCountIndex];

            
            string newValue = EvaluateFormulaText(AllCellData[1]);
            // NumberStyles.Integer accepts only whole numbers with optional sign and surrounding
            // white space, so a rank such as "2.5" is rejected.
            if (double.TryParse(newValue, System.Globalization.NumberStyles.Integer, null, out i) == false)
                return ErrorMessages[AltResultIndex];

            int id = (int)i;

            i2 = ParseNumericValues(AllCellData[0]);
            i21 = i2.GetLength(0);

            // The rank must lie between 1 and the number of values.
            if (id < 1 || id > i21)
                return ErrorMessages[AltResultIndex];

            Array.Sort(i2);

            // After an ascending sort the k-th largest sits at index count - k; e.g. {5,1,3} sorts
            // to {1,3,5}, so k = 1 returns 5 and k = 3 returns 1.
            return i2[i21 - id].ToString();
        }

        public string LogNormalEstimate(string v_AllCellData)
        {
            double a, b, c, d;

            string[] AllCellData = v_AllCellData.Split(ArgumentSeparator2);

            //Check number of value passing in Formula
            int aryCount = AllCellData.GetLength(0);
            if (aryCount != 3)
                return ErrorMessages[ArgumentCountIndex];

            // d starts at 0, so any argument that fails to parse makes the method return "0".
            d = 0;
            for (int k = 0; k < aryCount; k++)
            {
                // Every argument is evaluated as formula text before parsing, so references and
                // nested formulas are allowed.
                AllCellData[k] = EvaluateFormulaText(AllCellData[k]);
            }

            if (double.TryParse(AllCellData[0], System.Globalization.NumberStyles.Any, null, out c) == false)
                return d.ToString();

            if (double.TryParse(AllCellData[1], System.Globalization.NumberStyles.Any, null, out a) == false)
                return d.ToString();

            if (double.TryParse(AllCellData[2], System.Globalization.NumberStyles.Any, null, out b) == false)
                return d.ToString();

            // The natural log of the first argument is passed with the other two to
            // IntegrateSimpson; Math.Log yields negative infinity for 0 and NaN for negative
            // input.
            d = IntegrateSimpson(Math.Log(c), a, b);

            return d.ToString();
        }

        public string ExponentialEstimate(string v_AllCellData)
        {
            double a, b, c, d;

            string[] AllCellData = v_AllCellData.Split(ArgumentSeparator2);

            //Check number of value passing in Formula
            int aryCount = AllCellData.GetLength(0);
            if (aryCount != 3)
                return ErrorMessages[ArgumentCountIndex];

            d = 0;
            for (int k = 0; k < aryCount; k++)
            {
                AllCellData[k] = EvaluateFormulaText(AllCellData[k]);
            }

            // Arguments are read into b, a and c in the order SolveQuantile takes them.
            if (double.TryParse(AllCellData[0], System.Globalization.NumberStyles.Any, null, out b) == false)
                return d.ToString();

            if (double.TryParse(AllCellData[1], System.Globalization.NumberStyles.Any, null, out a) == false)
                return d.ToString();

            if (double.TryParse(AllCellData[2], System.Globalization.NumberStyles.Any, null, out c) == false)
                return d.ToString();

            // Exponentiates the value returned by SolveQuantile.
            d = Math.Exp(SolveQuantile(b, a, c));

            return d.ToString();
        }

        /// <summary>
        /// Find maximum data
        /// </summary>
        public string MaxOfRange(string v_AllCellData)
        {
            double i = 0;
            string temp = null, temp2 = null;
            // double.MinValue marks that no value has been counted yet.
            double OutValue = double.MinValue;
            string[] AllCellData;

            AllCellData = v_AllCellData.Split(ArgumentSeparator2);
            int aryCount = AllCellData.Length;
            for (int k = 0; k < aryCount; k++)
            {
                temp = AllCellData[k];

                // An argument containing ':' is a range; each of its cells is evaluated and
                // compared individually.
                if (temp.IndexOf(':') > -1)
                {
                    string[] rangeCells = ExpandRangeReferences2(temp);
                    for (int j = 0; j < rangeCells.Length; j++)
                    {
                        try
                        {
                            temp2 = EvaluateFormulaText(rangeCells[j]);
                        }
                        catch (Exception exp)
                        {
                            // An exception while evaluating a cell ends the whole call, returning
                            // the exception's message as the result.
                            return exp.Message;
                        }

                        // Cells that evaluate to empty text are skipped and do not take part in
                        // the comparison.
                        if (temp2.Length > 0)
                        {
                            i = 0;
                            // Text equal to DateBasisToken, compared in upper case, counts as 1;
                            // any other text that does not parse leaves i at 0, because TryParse
                            // sets its out value to 0 on failure.
                            if (temp2.ToUpper() == DateBasisToken)
                                i = 1;
                            else
                                double.TryParse(temp2, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out i);
                            OutValue = Math.Max(OutValue, i);
                        }
                    }
                    // Skips the single-value handling below, which applies to arguments without
                    // ':'.
                    continue;
                }

                try
                {
                    temp2 = EvaluateFormulaText(temp);
                }
                catch (Exception exp)
                {
                    return exp.Message;
                }

                if (temp2.Length > 0)
                {
                    i = 0;
                    if (temp2.ToUpper() == DateBasisToken)
                        i = 1;
                    else
                        double.TryParse(temp2, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out i);
                    OutValue = Math.Max(OutValue, i);
                }
            }

            // If nothing was counted the sentinel remains, and an empty string is returned instead
            // of a number.
            if (OutValue == double.MinValue)
                return "";

            return OutValue.ToString();

        }

        public string Median(string v_AllCellData)
        {
            int iCount;
            String outvar;
            double MediumValue;

            double[] iValues = ParseNumericValues(v_AllCellData);
            Array.Sort(iValues);

            // iCount is the upper middle index after sorting.
            iCount = iValues.GetLength(0) / 2;
            outvar = "";

            // An odd count has a single middle value; e.g. five values return index 2, while four
            // values average indexes 2 and 1.
            if (iValues.GetLength(0) % 2 == 1)
            {
                outvar = iValues[iCount].ToString();
            }
            else
            {
                MediumValue = (iValues[iCount] + iValues[iCount - 1])/2;
                outvar = MediumValue.ToString();
            }

            return outvar;
        }

        /// <summary>
        /// Find minimum data
        /// </summary>
        public string MinOfRange(string v_AllCellData)
        {
            double i = 0;
            string temp = null, temp2 = null;
            // double.MaxValue marks that no value has been counted yet; the rest mirrors
            // MaxOfRange with Math.Min.
            double OutValue = double.MaxValue;
            string[] AllCellData;

            AllCellData = v_AllCellData.Split(ArgumentSeparator2);
            int aryCount = AllCellData.Length;
            for (int k = 0; k < aryCount; k++)
            {
                temp = AllCellData[k];

                if (temp.IndexOf(':') > -1)
                {
                    string[] rangeCells = ExpandRangeReferences2(temp);
                    for (int j = 0; j < rangeCells.Length; j++)
                    {
                        try
                        {
                            temp2 = EvaluateFormulaText(rangeCells[j]);
                        }
                        catch (Exception exp)
                        {
                            return exp.Message;
                        }

                        if (temp2.Length > 0)
                        {
                            i = 0;
                            if (temp2.ToUpper() == DateBasisToken)
                                i = 1;
                            else
                                double.TryParse(temp2, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out i);
                            OutValue = Math.Min(OutValue, i);
                        }
                    }
                    continue;
                }

                try
                {
                    temp2 = EvaluateFormulaText(temp);
                }
                catch (Exception exp)
                {
                    return exp.Message;
                }

                if (temp2.Length > 0)
                {
                    i = 0;
                    if (temp2.ToUpper() == DateBasisToken)
                        i = 1;
                    else
                        double.TryParse(temp2, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out i);
                    OutValue = Math.Min(OutValue, i);
                }
            }

            if (OutValue == double.MaxValue)
                return "";

            return OutValue.ToString();
        }

        public string Mode(string v_AllCellData)
        {
            double[] nData = ParseNumericValues(v_AllCellData);
            // An unsorted copy is kept so that ties can later be broken by the order in which
            // values first appear.
            double[] BakNData = nData.Clone() as double[];
            int nCount = nData.GetLength(0);
            if (nCount <= 1)
                return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 19);

            Array.Sort(nData);

            ArrayList Values = new ArrayList();
            double tempValue = double.NaN;
            int tempCount = 0;
            int maxCount = 0;
            int i = 1;
            while (i < nCount)
            {
                // tempCount counts repeats beyond a run's first element, so a run of three equal
                // values gives 2.
                if (nData[i] == nData[i - 1])
                    tempCount++;
                else
                {
                    // When a run ends, a longer run replaces the candidate list and an equally
                    // long run joins it.
                    if (tempCount > maxCount)
                    {
                        maxCount = tempCount;
                        tempValue = nData[i - 1];
                        Values.Clear();
                        Values.Add(tempValue);
                    }
                    else if (tempCount == maxCount)
                    {
                        Values.Add(nData[i - 1]);
                    }
                    tempCount = 0;
                }
                i++;
            }

            // The last run has no following element to end it, so it is checked here after the
            // loop.
            if (tempCount > maxCount)
            {
                maxCount = tempCount;
                tempValue = nData[nCount - 1];
                Values.Clear();
                Values.Add(tempValue);
            }

            // maxCount stays 0 when no value repeats, which returns the same result as too few
            // values.
            if (maxCount <= 0)
                return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 19);

            // Adds the last run when it ties the best count.
            if (tempCount == maxCount)
                Values.Add(nData[nCount - 1]);

            // With several tied values, the first one found in the original order wins; e.g.
            // {3,1,3,1,2} ties 1 and 3, and 3 is returned because it comes first.
            if (Values.Count > 1)
            {
                int k = 0;
                while (k < BakNData.Length)
                {
                    double val = BakNData[k];
                    if (Values.IndexOf(val) > -1)
                    {
                        tempValue = val;
                        break;
                    }
                    k++;
                }
            }

            return tempValue.ToString();
        }

        public string BinomialEstimate(string v_AllCellData)
        {
            double a, b, c;
            double result = 0;

            string[] AllCellData = v_AllCellData.Split(ArgumentSeparator2);

            //Check number of value passing in Formula
            int aryCount = AllCellData.GetLength(0);
            if (aryCount != 3)
                return ErrorMessages[ArgumentCountIndex];

            // Each argument is evaluated as formula text; a later parse failure returns "0".
            for (int k = 0; k < aryCount; k++)
            {
                AllCellData[k] = EvaluateFormulaText(AllCellData[k]);
            }

            // The second argument supplies a and the first supplies b; both are truncated to int
            // before use.
            if (double.TryParse(AllCellData[1], System.Globalization.NumberStyles.Any, null, out a) == false)
                return result.ToString();

            if (double.TryParse(AllCellData[0], System.Globalization.NumberStyles.Any, null, out b) == false)
                return result.ToString();

            if (double.TryParse(AllCellData[2], System.Globalization.NumberStyles.Any, null, out c) == false)
                return result.ToString();

            result = BinomialProbability((int)b, (int)a, c);
            return result.ToString();
        }

        /// <summary>
        /// Multiplies the value from BinomialCoefficient for (successes - 1, failures + successes -
        /// 1) by probability^successes and (1 - probability)^failures; e.g. 2 failures, 1 success
        /// and p = 0.5 give 0.5 × 0.25 = 0.125 times that coefficient.
        /// </summary>
        private double BinomialProbability(int failures, int successes, double probability)
        {
            return BinomialCoefficient(successes - 1, failures + successes - 1) * Math.Pow(probability, successes) * Math.Pow(1 - probability, failures);
        }
    }
}
