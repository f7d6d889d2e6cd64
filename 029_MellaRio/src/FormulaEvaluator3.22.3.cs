using System;
using System.Collections;
using ExcelStyle = MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class FormulaEvaluator3
{
    private object EvaluateDateValue(SpreadsheetNode node, EvaluationContext2 context)
    {
        string text;
        object result, value;
        System.TypeCode typeCode;
        SpreadsheetNode argument;
        System.DateTime date;
        double serial;
        // Only the first child is read; a null result yields 0.0 and an error result is passed on
        // unchanged.
        argument = (SpreadsheetNode)node.Children()[0];
        value = ahxo(argument, context);
        if (value == null)
        {
            return 0.0;
        }
        if (value is ErrorValue3)
        {
            return value;
        }
        typeCode = System.Type.GetTypeCode(value.GetType());
        // Only strings are accepted, so a number or boolean argument produces ErrorValue3 8 rather
        // than being treated as a date.
        if (typeCode == System.TypeCode.String)
        {
            text = (string)value;
            try
            {
                // DateTime.Parse uses the current culture and throws on text it cannot read; the
                // catch below turns that, or any failure in the serial conversion, into
                // ErrorValue3 8.
                date = System.DateTime.Parse(text);
                serial = DateConverter.anfe(date, Context2.ahgo().abzi());
                if (serial <= 0.0)
                {
                    result = (ErrorValue3)8;
                }
                else
                {
                    // Only the fractional part of the serial is kept, so a serial of 45000.75
                    // gives 0.75; a serial at or below zero is rejected first.
                    result = serial - (int)serial;
                }
            }
            catch
            {
                result = (ErrorValue3)8;
            }
            return result;
        }
        else
        {
            return (ErrorValue3)8;
        }
    }

    private object EvaluateDateDifference2(SpreadsheetNode node, EvaluationContext2 context)
    {
        double startSerial, endSerial, days;
        object startValue, endValue, result, unitValue;
        System.DateTime startDate, endDate;
        int monthAdjustment, yearAdjustment;
        string unit;
        // Start and end are each converted by lhl and must come back as double; anything else,
        // such as an error, is returned as the result before the unit argument is evaluated.
        startValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (!(startValue is double))
        {
            return startValue;
        }
        startSerial = (double)startValue;
        endValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[1], context), Context2.ahgo().abzi());
        if (!(endValue is double))
        {
            return endValue;
        }
        endSerial = (double)endValue;
        // The unit must evaluate to a string; null and non-string values both give ErrorValue3 5.
        // It is upper-cased before the branch comparisons.
        unitValue = ahxo((SpreadsheetNode)node.Children()[2], context);
        if (unitValue == null)
        {
            return (ErrorValue3)5;
        }
        if (!(unitValue is string))
        {
            return (ErrorValue3)5;
        }
        unit = ((string)unitValue).ToUpper();
        // Each branch compares the upper-cased unit with the value of a CellsColor.b call; if no
        // branch matches, ErrorValue3 5 is returned.
        if (unit == ExcelStyle.CellsColor.b("외下Ǥɦ˨ͪ", 7))
        {
            // The day difference is rounded up, so start 10.2 and end 12.5 give 2.3 and then 3; a
            // negative difference gives ErrorValue3 5.
            days = Math.Ceiling(endSerial - startSerial);
            if (days < 0.0)
            {
                return (ErrorValue3)5;
            }
            return days;
        }
        else
        {
            if (unit == ExcelStyle.CellsColor.b("외下Ǥɦ˨ͪ", 7))
            {
                try
                {
                    startDate = DateConverter.anfe(startSerial, Context2.ahgo().abzi());
                    endDate = DateConverter.anfe(endSerial, Context2.ahgo().abzi());
                    // The month count drops by one when the end day is before the start day:
                    // January 31 to March 15 gives 0*12 + 3 - 1 = 2, then 2 - 1 = 1. This branch
                    // does not reject a negative result.
                    if (endDate.Day >= startDate.Day)
                    {
                        monthAdjustment = 0;
                    }
                    else
                    {
                        monthAdjustment = -1;
                    }
                    result = (double)((endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month) + monthAdjustment;
                }
                catch
                {
                    result = (ErrorValue3)8;
                }
                return result;
            }
            else
            {
                if (unit == ExcelStyle.CellsColor.b("외下Ǥɦ˨ͪ", 7))
                {
                    try
                    {
                        startDate = DateConverter.anfe(startSerial, Context2.ahgo().abzi());
                        endDate = DateConverter.anfe(endSerial, Context2.ahgo().abzi());
                        // A year is counted only once the end's month and day reach the start's
                        // month and day: 2020-06-10 to 2023-06-09 gives 3 - 1 = 2, while
                        // 2023-06-10 gives 3.
                        yearAdjustment = 0;
                        if (startDate.Month > endDate.Month)
                        {
                            yearAdjustment = -1;
                        }
                        else
                        {
                            if (startDate.Month == endDate.Month)
                            {
                                if (startDate.Day > endDate.Day)
                                {
                                    yearAdjustment = -1;
                                }
                            }
                        }
                        result = (double)(endDate.Year - startDate.Year) + yearAdjustment;
                    }
                    catch
                    {
                        result = (ErrorValue3)8;
                    }
                    return result;
                }
                return (ErrorValue3)5;
            }
        }
    }

    private object EvaluateArrayArguments(SpreadsheetNode node, EvaluationContext2 context)
    {
        object[] values;
        int index;
        SpreadsheetNode child;
        // Exactly three children are read. A null child becomes 0.0, and the first error stops
        // evaluation of the remaining children.
        values = new object[3];
        for (index = 0; index < 3; index++)
        {
            child = (SpreadsheetNode)node.Children()[index];
            values[index] = ahxo(child, context);
            if (values[index] != null)
            {
                if (values[index] is ErrorValue3)
                {
                    return values[index];
                }
            }
            else
            {
                values[index] = 0.0;
            }
        }
        // akmp is used only when context.lnf() is true and all three values are jagged arrays;
        // every other combination goes to akmo.
        if (context.lnf() && values[0] is object[][] && values[1] is object[][] && values[2] is object[][])
        {
            return ResultBuilder.akmp(values, Context2);
        }
        return ResultBuilder.akmo(values, Context2);
    }

    private object EvaluateRoundedNumber(SpreadsheetNode node, EvaluationContext2 context)
    {
        double first, second;
        object firstValue, secondValue, flagValue;
        bool flag;
        firstValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (!(firstValue is double))
        {
            return firstValue;
        }
        first = (double)firstValue;
        secondValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[1], context), Context2.ahgo().abzi());
        if (!(secondValue is double))
        {
            return secondValue;
        }
        second = (double)secondValue;
        flag = false;
        // The third argument is optional. Any nonzero number sets the flag, and an omitted
        // argument leaves it false.
        if (node.Children().Count > 2)
        {
            flagValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[2], context), Context2.ahgo().abzi());
            if (!(flagValue is double))
            {
                return flagValue;
            }
            if ((double)flagValue != 0.0)
            {
                flag = true;
            }
        }
        return DateBuilder.afmt(first, second, flag, Context2.ahgo().abzi());
    }

    private object EvaluateTextFormat(SpreadsheetNode node, EvaluationContext2 context)
    {
        double number;
        bool negative;
        string format;
        int decimals;
        object value;
        // The decimal count defaults to 2 when only one argument is given.
        decimals = 2;
        value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (value is ErrorValue3)
        {
            return value;
        }
        // The value is cast straight to double after only the ErrorValue3 check.
        number = (double)value;
        if (node.Children().Count == 2)
        {
            value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[1], context), Context2.ahgo().abzi());
            if (value is ErrorValue3)
            {
                return value;
            }
            // The second argument is converted by aown and then truncated to int. Counts above 127
            // give ErrorValue3 8, and a negative count is handled by the rounding branch below.
            decimals = (int)NumberConverter.aown(value);
        }
        if (decimals > 127)
        {
            return (ErrorValue3)8;
        }
        // The sign is removed before rounding, so rounding works on the magnitude. The negative
        // case is rebuilt by wrapping the text in the surrounding strings instead of using a minus
        // sign.
        if (number < 0.0)
        {
            negative = true;
            number = Math.Abs(number);
        }
        else
        {
            negative = false;
        }
        if (decimals < 0)
        {
            // A negative count rounds to a power of ten, half up on the magnitude: 1234.5 with -2
            // gives 1234.5/100 + 0.5 = 12.845, which truncates to 12 and becomes 1200.
            number = (int)(number / Math.Pow(10.0, -decimals) + 0.50) * Math.Pow(10.0, -decimals);
            if (negative)
            {
                return ExcelStyle.CellsColor.b("외下Ǥɦ˨ͪ", 19) + number.ToString() + ExcelStyle.CellsColor.b("외下Ǥɦ˨ͪ", 19);
            }
            else
            {
                return ExcelStyle.CellsColor.b("외下Ǥɦ˨ͪ", 19) + number.ToString();
            }
        }
        if (decimals == 0)
        {
            format = ExcelStyle.CellsColor.b("외下Ǥɦ˨ͪ", 19);
        }
        else
        {
            // The format string gets one '0' per decimal place after the leading string, so 3
            // decimals append "000".
            format = ExcelStyle.CellsColor.b("외下Ǥɦ˨ͪ", 19) + new string('0', decimals);
        }
        if (negative)
        {
            return ExcelStyle.CellsColor.b("외下Ǥɦ˨ͪ", 19) + number.ToString(format) + ExcelStyle.CellsColor.b("외下Ǥɦ˨ͪ", 19);
        }
        else
        {
            return ExcelStyle.CellsColor.b("외下Ǥɦ˨ͪ", 19) + number.ToString(format);
        }
    }

    private double[][] ToMatrix(SpreadsheetNode node, EvaluationContext2 context)
    {
        object value;
        // Only an Array result is converted by lho; null or any scalar result gives null.
        value = ahxo(node, context);
        if (value == null)
        {
            return null;
        }
        if (value is Array)
        {
            return ValueConverter.lho(value, Context2.ahgo().abzi());
        }
        return null;
    }

    private double[] ToDoubleArray(SpreadsheetNode node, EvaluationContext2 context)
    {
        object value;
        value = ahxo(node, context);
        if (value == null)
        {
            return null;
        }
        // lhn is called with the context and true. Any result that is not a double[] becomes null,
        // so callers cannot tell a failed conversion from a null argument.
        value = ValueConverter.lhn(value, context, Context2.ahgo().abzi(), true);
        if (!(value is double[]))
        {
            return null;
        }
        return (double[])value;
    }

    private object EvaluateMatrixValue(SpreadsheetNode node, EvaluationContext2 context)
    {
        double[][] matrix;
        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
        matrix = ToMatrix(argument, context);
        if (matrix == null)
        {
            // A null matrix gives a null function result rather than an ErrorValue3.
            return null;
        }
        return ValueConverter.lhn(ArrayHelper2.wui(matrix));
    }

    private object EvaluateMedian(SpreadsheetNode node, EvaluationContext2 context)
    {
        ArrayList numbers;
        int index;
        SpreadsheetNode child;
        object value;
        double[] values;
        double lower, upper;
        string name;
        int count;
        // Every child is evaluated in order and handed to lhn together with the numbers list. An
        // error stops the loop, null children are skipped, and the doubles are then read back from
        // that list.
        numbers = new ArrayList();
        for (index = 0; index < node.Children().Count; index++)
        {
            child = (SpreadsheetNode)node.Children()[index];
            value = ahxo(child, context);
            if (value != null)
            {
                value = ValueConverter.lhn(numbers, value, context, Context2.ahgo().abzi());
                if (value is ErrorValue3)
                {
                    return value;
                }
            }
        }
        // The list is copied into a double array before the label is checked. The GCD and LCM
        // branches use this copy, while the median branch sorts the list itself.
        values = new double[numbers.Count];
        for (index = 0; index < values.Length; index++)
        {
            values[index] = (double)numbers[index];
        }
        // The node's label picks the calculation. A null or unmatched label gives ErrorValue3 3.
        name = node.Label();
        if (name == null)
        {
            return (ErrorValue3)3;
        }
        if (name == ExcelStyle.CellsColor.b("외下Ǥɦ˨ͪ", 0))
        {
            return NumericFunctions2.GreatestCommonDivisorOfArray(values);
        }
        if (name == ExcelStyle.CellsColor.b("외下Ǥɦ˨ͪ", 0))
        {
            return NumericFunctions2.LeastCommonMultipleOfArray(values);
        }
        if (name == ExcelStyle.CellsColor.b("외下Ǥɦ˨ͪ", 0))
        {
            count = numbers.Count;
            if (count == 0)
            {
                return (ErrorValue3)5;
            }
            // With an odd count the middle element after sorting is returned, so [2, 7, 4] gives
            // 4. An even count averages the two middle elements, so [1, 3, 8, 9] gives (3 + 8) / 2
            // = 5.5. An empty list gives ErrorValue3 5.
            numbers.Sort();
            if (count % 2 != 0)
            {
                return numbers[count / 2];
            }
            else
            {
                lower = (double)numbers[count / 2 - 1];
                upper = (double)numbers[count / 2];
                return (lower + upper) / 2.0;
            }
        }
        return (ErrorValue3)3;
    }

    private object EvaluateArrayPair(SpreadsheetNode node, EvaluationContext2 context)
    {
        object secondValue;
        Array firstArray, secondArray;
        ArrayList firstItems, secondItems;
        SpreadsheetNode firstNode;
        object firstValue;
        SpreadsheetNode secondNode;
        object result;
        firstNode = (SpreadsheetNode)node.Children()[0];
        firstValue = ahxo(firstNode, context);
        // A null result for either argument gives ErrorValue3 8 before any type checks.
        if (firstValue == null)
        {
            return (ErrorValue3)8;
        }
        secondNode = (SpreadsheetNode)node.Children()[1];
        secondValue = ahxo(secondNode, context);
        if (secondValue == null)
        {
            return (ErrorValue3)8;
        }
        // When the first value is a scalar, both values are still converted so their errors come
        // first. A scalar and an array give ErrorValue3 2, and two valid scalars always end in
        // ErrorValue3 0.
        if (!(firstValue is Array))
        {
            firstValue = ValueConverter.lhl(firstValue, Context2.ahgo().abzi());
            if (firstValue is ErrorValue3)
            {
                return firstValue;
            }
            if (secondValue is Array)
            {
                return (ErrorValue3)2;
            }
            secondValue = ValueConverter.lhl(secondValue, Context2.ahgo().abzi());
            if (secondValue is ErrorValue3)
            {
                return secondValue;
            }
            return (ErrorValue3)0;
        }
        if (!(secondValue is Array))
        {
            return (ErrorValue3)2;
        }
        firstArray = (Array)firstValue;
        secondArray = (Array)secondValue;
        // Both arrays must have the same shape, otherwise ErrorValue3 2 is returned. CollectPairs
        // then fills the two lists with matching items, and a non-null return from it is passed on
        // as the result.
        if (!ArrayOperations.HasSameShape(firstArray, secondArray))
        {
            return (ErrorValue3)2;
        }
        firstItems = new ArrayList();
        secondItems = new ArrayList();
        result = ArrayOperations.CollectPairs(Context2, firstArray, secondArray, firstItems, secondItems);
        if (result != null)
        {
            return result;
        }
        // At least two collected pairs are required before wuj is called. Fewer give ErrorValue3
        // 0.
        if (firstItems.Count >= 2)
        {
            return ArrayHelper2.wuj(firstItems, secondItems);
        }
        return (ErrorValue3)0;
    }

    private object EvaluateArrayPairResult(SpreadsheetNode node, EvaluationContext2 context)
    {
        double[] secondValues, firstValues;
        SpreadsheetNode firstNode, secondNode;
        firstNode = (SpreadsheetNode)node.Children()[0];
        firstValues = ToDoubleArray(firstNode, context);
        if (firstValues == null)
        {
            return null;
        }
        secondNode = (SpreadsheetNode)node.Children()[1];
        secondValues = ToDoubleArray(secondNode, context);
        if (secondValues == null)
        {
            return null;
        }
        if (firstValues.Length != secondValues.Length)
        {
            return (ErrorValue3)2;
        }
        return ArrayHelper2.wuj(firstValues, secondValues);
    }

    private object EvaluateEquality(SpreadsheetNode node, EvaluationContext2 context)
    {
        // Both children are always evaluated, without error or null checks here. amyr receives
        // Context2.ahgo() itself rather than abzi().
        object first = ahxo((SpreadsheetNode)node.Children()[0], context);
        object second = ahxo((SpreadsheetNode)node.Children()[1], context);
        return DistributionFunctions.amyr(first, second, Context2.ahgo());
    }

    private object EvaluateStatistics(SpreadsheetNode node, EvaluationContext2 context)
    {
        double firstArgument, startValue, endValue, fourthArgument, fifthArgument, mode;
        int count;
        object value;
        // Four arguments are required and two more are optional; the count decides which of the
        // optional ones are read.
        count = node.Children().Count;
        value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        firstArgument = (double)value;
        value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[1], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        startValue = (double)value;
        value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[2], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        endValue = (double)value;
        // The second argument must be at least 1 and no greater than the third, otherwise
        // ErrorValue3 5. This check runs before the fourth argument is evaluated, so an error in
        // that argument is not reported when the range is invalid.
        if (startValue < 1.0)
        {
            return (ErrorValue3)5;
        }
        if (startValue > endValue)
        {
            return (ErrorValue3)5;
        }
        value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[3], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        fourthArgument = (double)value;
        // A missing fifth or sixth argument defaults to 0.0. A sixth argument that is given is
        // reduced to 0.0 or 1.0, so 0 stays 0 and any other number becomes 1.
        if (count <= 4)
        {
            fifthArgument = 0.0;
            mode = 0.0;
        }
        else
        {
            value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[4], context), Context2.ahgo().abzi());
            if (!(value is double))
            {
                return value;
            }
            fifthArgument = (double)value;
            if (count <= 5)
            {
                mode = 0.0;
            }
            else
            {
                value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[5], context), Context2.ahgo().abzi());
                if (!(value is double))
                {
                    return value;
                }
                mode = (double)value;
                if (mode != 0.0)
                {
                    mode = 1.0;
                }
            }
        }
        return DayCountCalculator.atsc(firstArgument, startValue, endValue, fourthArgument, fifthArgument, mode);
    }
}
