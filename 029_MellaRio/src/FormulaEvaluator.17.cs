using System;
using System.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Only the node at index 0 of a.pdj() is used. An empty result counts as 0, an ErrorValue2
    /// passes through, a string is parsed as a date, and any other type gives ErrorValue2.Value.
    /// </summary>
    private object ConvertScalarValue(FormulaNode2 a, Cell3 dg)
    {
        object functionRet = default;
        object obj = default;
        string dataString = default;
        FormulaNode2 arg = (FormulaNode2)a.pdj()[0];
        obj = this.Evaluate(arg, dg);
        // A null evaluation result is treated as zero rather than as an error.
        if (obj is null)
        {
            return 0d;
        }

        if (obj is ErrorValue2)
        {
            return obj;
        }

        // The switch is on the runtime type code, so only a string argument can produce a numeric
        // result; numbers, booleans and dates all fall to the default case.
        switch (Type.GetTypeCode(obj.GetType()))
        {
            case TypeCode.String:
                {
                    dataString = (string)obj;
                    // DateTime.Parse throws on text it cannot read, and the catch turns that into
                    // ErrorValue2.Value instead of letting the exception escape.
                    try
                    {
                        double serial = DateConverter.asia(DateTime.Parse(dataString), this.Context.BookModel().xga());
                        // Serials of zero or below are rejected before the fraction is taken.
                        if (serial <= 0d)
                        {
                            functionRet = ErrorValue2.Value;
                        }
                        else
                        {
                            // Only the fractional part of the serial is kept. For example, a
                            // serial of 45123.75 gives 45123.75 - 45123 = 0.75.
                            functionRet = serial - (int)serial;
                        }
                    }
                    catch
                    {
                        functionRet = ErrorValue2.Value;
                    }

                    break;
                }

            default:
                {
                    functionRet = ErrorValue2.Value;
                    break;
                }
        }

        return functionRet;
    }

    /// <summary>
    /// Takes a start serial, an end serial and a unit string at indexes 0, 1 and 2 of a.pdj(). If
    /// either date is not a double after FormatCellText, that value is returned as is. A non-string
    /// unit or an unmatched unit yields ErrorValue2.Num.
    /// </summary>
    private object EvaluateDateDif(FormulaNode2 a, Cell3 dg)
    {
        object functionRet = default;
        object arg = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)a.pdj()[0], dg), this.Context.BookModel().xga());
        if (arg is double)
        {
            double startDate = (double)arg;
            object arg2 = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)a.pdj()[1], dg), this.Context.BookModel().xga());
            if (arg2 is double)
            {
                double endDate = (double)arg2;
                object units = this.Evaluate((FormulaNode2)a.pdj()[2], dg);
                if (units is string)
                {
                    // Units are upper-cased before matching, so the comparison ignores case as
                    // long as the constants are upper-case.
                    switch (((string)units).ToUpper())
                    {
                        case FormulaEvaluator.YEARS:
                            {
                                try
                                {
                                    DateTime first = DateConverter.asia(startDate, this.Context.BookModel().xga());
                                    DateTime second = DateConverter.asia(endDate, this.Context.BookModel().xga());
                                    // Counts whole years. The difference in calendar years is
                                    // reduced by one when the end month/day comes before the start
                                    // month/day. For example, 2020-06-15 to 2023-06-14 gives 3 +
                                    // (-1) = 2.
                                    int adjust = 0;
                                    if (first.Month > second.Month)
                                    {
                                        adjust = -1;
                                    }
                                    else if (first.Month == second.Month && first.Day > second.Day)
                                    {
                                        adjust = -1;
                                    }

                                    functionRet = (double)(second.Year - first.Year) + (double)adjust;
                                }
                                catch
                                {
                                    functionRet = ErrorValue2.Value;
                                }

                                break;
                            }

                        case FormulaEvaluator._MONTHS:
                            {
                                try
                                {
                                    DateTime first = DateConverter.asia(startDate, this.Context.BookModel().xga());
                                    DateTime second = DateConverter.asia(endDate, this.Context.BookModel().xga());
                                    // Whole months are the month difference across years, less one
                                    // if the end day of the month is earlier than the start day.
                                    // For example, 2023-01-31 to 2023-03-15 gives (0*12 + 3 - 1) -
                                    // 1 = 1.
                                    int adjust = second.Day < first.Day ? -1 : 0;
                                    functionRet = (double)((second.Year - first.Year) * 12 + second.Month - first.Month) + (double)adjust;
                                }
                                catch
                                {
                                    functionRet = ErrorValue2.Value;
                                }

                                break;
                            }

                        case FormulaEvaluator.DAYS:
                            {
                                // Days come straight from the serial difference, rounded up to a
                                // whole number. Unlike the year and month cases, this case does
                                // not convert the serials to dates. A negative span yields
                                // ErrorValue2.Num.
                                double days = Math.Ceiling(endDate - startDate);
                                if (days < 0d)
                                {
                                    functionRet = ErrorValue2.Num;
                                }
                                else
                                {
                                    functionRet = days;
                                }

                                break;
                            }

                        default:
                            {
                                functionRet = ErrorValue2.Num;
                                break;
                            }
                    }
                }
                else
                {
                    functionRet = ErrorValue2.Num;
                }
            }
            else
            {
                functionRet = arg2;
            }
        }
        else
        {
            functionRet = arg;
        }

        return functionRet;
    }

    /// <summary>
    /// Evaluates exactly three child nodes. An empty result becomes 0 and the first ErrorValue2
    /// stops the loop and is returned.
    /// </summary>
    private object BuildArgumentArray(FormulaNode2 a, Cell3 dg)
    {
        object functionRet = default;
        object[] subArgs = new object[3];
        for (int i = 0; i <= 2; i++)
        {
            FormulaNode2 arg = (FormulaNode2)a.pdj()[i];
            subArgs[i] = this.Evaluate(arg, dg);
            if (subArgs[i] is null)
            {
                subArgs[i] = 0d;
            }
            else if (subArgs[i] is ErrorValue2)
            {
                return functionRet = subArgs[i];
            }
        }

        // ResultFactory.aofg is picked only when the cell is a formula and all three values are
        // jagged object arrays. Every other combination goes to ResultFactory.aoff.
        if (dg.IsFormula())
        {
            if (subArgs[0] is object[][] && subArgs[1] is object[][] && subArgs[2] is object[][])
            {
                return functionRet = ResultFactory.aofg(subArgs, this.Context);
            }
            else
            {
                return functionRet = ResultFactory.aoff(subArgs, this.Context);
            }
        }
        else
        {
            return functionRet = ResultFactory.aoff(subArgs, this.Context);
        }
    }

    /// <summary>
    /// The first two arguments must reduce to doubles, and any other value is returned immediately.
    /// The optional third argument only sets a flag: any non-zero number sets negFlag and zero
    /// leaves it false. A non-double third value is returned as is. The values are then passed to
    /// DateBuilder.fmz.
    /// </summary>
    private object EvaluateRound2(FormulaNode2 a, Cell3 dg)
    {
        object functionRet = default;
        object v_start = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)a.pdj()[0], dg), this.Context.BookModel().xga());
        if (v_start is double)
        {
            double yearsCount = (double)v_start;
            object arg = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)a.pdj()[1], dg), this.Context.BookModel().xga());
            if (!(arg is double))
            {
                return arg;
            }

            bool negFlag = false;
            if (a.pdj().Count > 2)
            {
                object arg2 = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)a.pdj()[2], dg), this.Context.BookModel().xga());
                if (arg2 is double)
                {
                    if ((double)arg2 != 0d)
                    {
                        negFlag = true;
                    }
                }
                else
                {
                    return arg2;
                }
            }

            functionRet = DateBuilder.fmz(yearsCount, (double)arg, negFlag, this.Context.BookModel().xga());
        }
        else
        {
            return v_start;
        }

        return functionRet;
    }

    /// <summary>
    /// Formats a number as text. The second argument, when given, sets v_radix, which defaults to
    /// 2, and a value above 127 yields ErrorValue2.Value. The sign is removed first and handled by
    /// wrapping the output.
    /// </summary>
    private object EvaluateText2(FormulaNode2 a, Cell3 dg)
    {
        object functionRet = default;
        int v_radix = 2;
        object arg1 = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)a.pdj()[0], dg), this.Context.BookModel().xga());
        if (arg1 is ErrorValue2)
        {
            return functionRet = arg1;
        }

        // Only an ErrorValue2 is filtered out before this direct cast, so the first argument is
        // expected to be a double after FormatCellText.
        double v_num = (double)arg1;
        if (a.pdj().Count == 2)
        {
            object arg = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)a.pdj()[1], dg), this.Context.BookModel().xga());
            if (arg is ErrorValue2)
            {
                return functionRet = arg;
            }

            // The count is truncated toward zero, so 2.9 becomes 2 and -1.5 becomes -1.
            v_radix = (int)ValueConverter2.ToDouble(arg);
        }

        if (v_radix > 127)
        {
            return ErrorValue2.Value;
        }

        bool negativeFlag = false;
        if (v_num < 0d)
        {
            negativeFlag = true;
            v_num = Math.Abs(v_num);
        }

        // A negative count rounds the magnitude to a power of ten. For example, 1234.5 with
        // v_radix -2 gives (int)(12.345 + 0.5) * 100 = 1200.
        if (v_radix < 0)
        {
            v_num = (int)(v_num / Math.Pow(10d, -v_radix) + 0.5d) * Math.Pow(10d, -v_radix);
            // Negative inputs get the RecordTableEnumerator.b string on both sides of the digits.
            // Non-negative inputs get it only in front.
            if (negativeFlag)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + v_num.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
            }

            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + v_num.ToString();
        }

        // The format string is "0" followed by v_radix more zeros. v_radix 0 gives "0", and
        // v_radix 2 gives "000".
        string radixFormatString = "0";
        if (v_radix != 0)
        {
            radixFormatString += new string('0', v_radix);
        }

        if (negativeFlag)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + v_num.ToString(radixFormatString) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        }

        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + v_num.ToString(radixFormatString);
    }

    /// <summary>
    /// Returns null both when the node evaluates to nothing and when the result is not an Array.
    /// Callers cannot tell those two cases apart.
    /// </summary>
    private double[][] ToDoubleMatrix(FormulaNode2 a, Cell3 dg)
    {
        double[][] functionRet = default;
        object v_resultRef = this.Evaluate(a, dg);
        if (v_resultRef is null)
        {
            return null;
        }

        if (v_resultRef is Array)
        {
            functionRet = CellValueHelpers.ToJaggedDoubleArray(v_resultRef, this.Context.BookModel().xga());
            return functionRet;
        }

        return null;
    }

    /// <summary>
    /// The evaluated value goes through CellValueHelpers.ToNumericArray with the cell and the xga()
    /// setting. Null is returned unless that conversion yields a double[].
    /// </summary>
    private double[] ToDoubleArray(FormulaNode2 a, Cell3 dg)
    {
        object result = this.Evaluate(a, dg);
        if (result is null)
        {
            return null;
        }

        result = CellValueHelpers.ToNumericArray(result, dg, this.Context.BookModel().xga(), true);
        if (result is double[])
        {
            return (double[])result;
        }

        return null;
    }

    private object EvaluateMatrixResult(FormulaNode2 a, Cell3 dg)
    {
        FormulaNode2 arg = (FormulaNode2)a.pdj()[0];
        var varRef = this.ToDoubleMatrix(arg, dg);
        if (varRef is null)
        {
            return null;
        }

        return CellValueHelpers.CopyJaggedToObjects(MatrixStatistics.BuildSimilarityMatrix(varRef));
    }

    /// <summary>
    /// Every non-null argument is merged into the shared ArrayList by CollectArrayValues, and an
    /// ErrorValue2 from any argument ends the evaluation. Empty arguments are skipped.
    /// </summary>
    private object EvaluateMedian(FormulaNode2 a, Cell3 dg)
    {
        object functionRet = default;
        ArrayList array = new ArrayList();
        for (int i = 0; i <= a.pdj().Count - 1; i++)
        {
            FormulaNode2 item = (FormulaNode2)a.pdj()[i];
            object ar = this.Evaluate(item, dg);
            if (ar != null)
            {
                ar = CellValueHelpers.CollectArrayValues(array, ar, dg, this.Context.BookModel().xga());
                if (ar is ErrorValue2)
                {
                    return functionRet = ar;
                }
            }
            else
            {
                continue;
            }
        }

        // The array has the same length as the list. Each element is cast to double, so the
        // collected list must hold only boxed doubles.
        double[] values = new double[array.Count - 1 + 1];
        for (int i = 0; i <= array.Count - 1; i++)
        {
            values[i] = (double)array[i];
        }

        // The function name from a.pdg() selects the computation. A null name yields
        // ErrorValue2.Name, and the later branches compare it against strings from
        // RecordTableEnumerator.b.
        string functionName = a.pdg();
        if (functionName == null)
        {
            return functionRet = ErrorValue2.Name;
        }

        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
        {
            return functionRet = SpecialFunctions2.ArrayGreatestCommonDivisor(values);
        }

        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
        {
            return functionRet = SpecialFunctions2.ProductOverGcd(values);
        }

        if (functionName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
        {
            return functionRet = ErrorValue2.Name;
        }

        // The median path needs at least one value; an empty list yields ErrorValue2.Num.
        if (array.Count == 0)
        {
            return functionRet = ErrorValue2.Num;
        }

        array.Sort();
        // After sorting, an odd count returns the middle element; for 5 values that is index 5 / 2
        // = 2.
        if (array.Count % 2 != 0)
        {
            return functionRet = array[array.Count / 2];
        }

        // An even count averages the two middle elements. For 4 values these are indexes 1 and 2,
        // so sorted values 1, 3, 5, 9 give (3 + 5) / 2 = 4.
        double n1 = (double)array[array.Count / 2 - 1];
        double n2 = (double)array[array.Count / 2];
        return functionRet = (n1 + n2) / 2d;
    }

    /// <summary>
    /// Needs two non-null arguments. When both are arrays of the same shape, their values are
    /// collected in pairs and correlated with MatrixStatistics.ArrayListCorrelation.
    /// </summary>
    private object EvaluateLookup(FormulaNode2 a, Cell3 dg)
    {
        object functionRet = default;
        object arg = this.Evaluate((FormulaNode2)a.pdj()[0], dg);
        if (arg is null)
        {
            return functionRet = ErrorValue2.Value;
        }

        object arg2 = this.Evaluate((FormulaNode2)a.pdj()[1], dg);
        if (arg2 is null)
        {
            return functionRet = ErrorValue2.Value;
        }

        // With two scalar arguments, each is still run through FormatCellText so that its error
        // can be reported first. Otherwise the result is ErrorValue2.Div0. A scalar paired with an
        // array yields ErrorValue2.NA.
        if (!(arg is Array))
        {
            arg = CellValueHelpers.FormatCellText(arg, this.Context.BookModel().xga());
            if (arg is ErrorValue2)
            {
                return functionRet = arg;
            }

            if (arg2 is Array)
            {
                return functionRet = ErrorValue2.NA;
            }

            arg2 = CellValueHelpers.FormatCellText(arg2, this.Context.BookModel().xga());
            if (arg2 is ErrorValue2)
            {
                return functionRet = arg2;
            }

            return functionRet = ErrorValue2.Div0;
        }

        if (!(arg2 is Array))
        {
            return functionRet = ErrorValue2.NA;
        }

        if (!JaggedArrayZalnenor.HaveSameShape((Array)arg, (Array)arg2))
        {
            return functionRet = ErrorValue2.NA;
        }

        ArrayList v_times = new ArrayList();
        ArrayList v_values = new ArrayList();
        // CollectPairedValues fills both lists in step and returns a non-null value only when it
        // reports an error, which is then returned as is.
        object errorCode = JaggedArrayZalnenor.CollectPairedValues(this.Context, (Array)arg, (Array)arg2, v_times, v_values);
        if (errorCode != null)
        {
            return functionRet = errorCode;
        }

        // Fewer than two pairs cannot give a correlation, so ErrorValue2.Div0 is returned.
        if (v_times.Count < 2)
        {
            return functionRet = ErrorValue2.Div0;
        }

        return functionRet = MatrixStatistics.ArrayListCorrelation(v_times, v_values);
    }

    private object EvaluateArrayEquality(FormulaNode2 a, Cell3 dg)
    {
        FormulaNode2 argYExp = (FormulaNode2)a.pdj()[0];
        double[] aryYExp = this.ToDoubleArray(argYExp, dg);
        if (aryYExp is null)
        {
            return null;
        }

        FormulaNode2 argXExp = (FormulaNode2)a.pdj()[1];
        double[] aryXExp = this.ToDoubleArray(argXExp, dg);
        if (aryXExp is null)
        {
            return null;
        }

        if (aryYExp.Length != aryXExp.Length)
        {
            return ErrorValue2.NA;
        }

        return MatrixStatistics.PairedStatistic(aryYExp, aryXExp);
    }

    /// <summary>
    /// Both values are passed raw, without FormatCellText, and the whole book model goes to
    /// ValueComparer2.pdq instead of only xga().
    /// </summary>
    private object EvaluateComparison(FormulaNode2 a, Cell3 dg)
    {
        object arg1 = this.Evaluate((FormulaNode2)a.pdj()[0], dg);
        object arg2 = this.Evaluate((FormulaNode2)a.pdj()[1], dg);
        return ValueComparer2.pdq(arg1, arg2, this.Context.BookModel());
    }

    /// <summary>
    /// Four arguments are required and two more are optional. Each one is reduced with
    /// FormatCellText, and the first non-double is returned unchanged.
    /// </summary>
    private object EvaluateFinance(FormulaNode2 a, Cell3 dg)
    {
        int v_resultCount = a.pdj().Count;
        var objRef = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)a.pdj()[0], dg), this.Context.BookModel().xga());
        if (objRef is double)
        {
            double result = (double)objRef;
            var varRef = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)a.pdj()[1], dg), this.Context.BookModel().xga());
            if (varRef is double)
            {
                double args = (double)varRef;
                var dummyRef = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)a.pdj()[2], dg), this.Context.BookModel().xga());
                if (dummyRef is double)
                {
                    double d = (double)dummyRef;
                    // The second argument must lie in the closed range 1 to the third argument.
                    // For example, 0 or 13 with a third argument of 12 yields ErrorValue2.Num
                    // before the fourth argument is evaluated.
                    if (args < 1d || args > d)
                    {
                        return ErrorValue2.Num;
                    }

                    var variedRef = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)a.pdj()[3], dg), this.Context.BookModel().xga());
                    if (variedRef is double)
                    {
                        double v_vr = (double)variedRef;
                        double v_xr = 0, v_sxr = 0;
                        // The optional fifth and sixth arguments default to 0 when absent. Each
                        // one is read only when the argument count exceeds its index.
                        if (v_resultCount > 4)
                        {
                            var xrRef = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)a.pdj()[4], dg), this.Context.BookModel().xga());
                            if (xrRef is double)
                            {
                                v_xr = (double)xrRef;
                            }
                            else
                            {
                                return xrRef;
                            }
                        }

                        if (v_resultCount > 5)
                        {
                            var sxrRef = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)a.pdj()[5], dg), this.Context.BookModel().xga());
                            if (sxrRef is double)
                            {
                                v_sxr = (double)sxrRef;
                            }
                            else
                            {
                                return sxrRef;
                            }
                        }

                        // The sixth argument is reduced to a flag: any non-zero value becomes 1,
                        // so 2 or -0.5 act the same as 1.
                        if (v_sxr != 0d)
                        {
                            v_sxr = 1d;
                        }

                        return FinancialFunctions.iic(result, args, d, v_vr, v_xr, v_sxr);
                    }
                    else
                    {
                        return variedRef;
                    }
                }
                else
                {
                    return dummyRef;
                }
            }
            else
            {
                return varRef;
            }
        }
        else
        {
            return objRef;
        }
    }
}
