/*
 * Evaluates several formula functions from their parsed argument nodes. Each method evaluates
 * child nodes of a SpreadsheetNode through ahxo with the same EvaluationContext2, coerces the
 * results, and returns an ErrorValue3 as soon as one appears instead of continuing. Checked
 * arguments are passed to FunctionInvoker, AggregateFunctions, DistributionFunctions or
 * DayCountCalculator, and their results are returned unchanged. Each argument's meaning comes from
 * its child index, so children must arrive in the expected order.
 */
using System;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Treats the children as alternating key and value nodes. Each value is converted by lhn and
    /// split by qgb into a name and a value, and all pairs go to FunctionInvoker.actg with mode 2.
    /// </summary>
    private object EvaluateKeyValueArgs(SpreadsheetNode node, EvaluationContext2 context)
    {
        // Integer division drops an unpaired trailing child: with 5 children, pairCount is 2 and
        // the fifth child is never evaluated.
        int pairCount = node.Children().Count / 2;
        object[] keys = new object[pairCount];
        string[] names = new string[pairCount];
        object[] values = new object[pairCount];
        for (int index = 0; index < pairCount; index++)
        {
            keys[index] = ahxo((SpreadsheetNode)node.Children()[index * 2], context);
            object value = ahxo((SpreadsheetNode)node.Children()[index * 2 + 1], context);
            // The value must come out of lhn as a string, because the cast to string below throws
            // for any other non-error type.
            value = ValueConverter.lhn(value);
            if (value is ErrorValue3)
            {
                return value;
            }
            // qgb's result is read positionally: element 0 is stored as the name and element 1 as
            // the value for this pair.
            object[] parts = ReferenceResolver.qgb((string)value);
            names[index] = (string)parts[0];
            values[index] = parts[1];
        }
        // The first key is passed separately as the leading argument, alongside the full key
        // array.
        return FunctionInvoker.actg(node, this, Context2.ahgx(), context, keys[0], keys, names, values, 2);
    }

    /// <summary>
    /// Same pairing as EvaluateKeyValueArgs, but the first child is a separate leading argument
    /// evaluated before any pair. An error from it stops evaluation before any pair is read.
    /// </summary>
    private object EvaluateOptionPairs(SpreadsheetNode node, EvaluationContext2 context)
    {
        object first = ahxo((SpreadsheetNode)node.Children()[0], context);
        if (first is ErrorValue3)
        {
            return first;
        }
        // The leading child is excluded before pairing: 6 children give (6 - 1) / 2 = 2 pairs at
        // indices 1–2 and 3–4, and index 5 is ignored.
        int pairCount = (node.Children().Count - 1) / 2;
        object[] keys = new object[pairCount];
        string[] names = new string[pairCount];
        object[] values = new object[pairCount];
        for (int index = 0; index < pairCount; index++)
        {
            // Offsets shift by one because of the leading child, so pair i reads children 2i+1 and
            // 2i+2.
            keys[index] = ahxo((SpreadsheetNode)node.Children()[index * 2 + 1], context);
            object value = ahxo((SpreadsheetNode)node.Children()[index * 2 + 2], context);
            value = ValueConverter.lhn(value);
            if (value is ErrorValue3)
            {
                return value;
            }
            object[] parts = ReferenceResolver.qgb((string)value);
            names[index] = (string)parts[0];
            values[index] = parts[1];
        }
        // Mode 1 here, against 2 in EvaluateKeyValueArgs; otherwise the call has the same shape.
        return FunctionInvoker.actg(node, this, Context2.ahgx(), context, first, keys, names, values, 1);
    }

    /// <summary>
    /// Logical negation of one argument. An empty value counts as false and yields true, a boolean
    /// is inverted, and a number or date yields true only when it equals zero.
    /// </summary>
    private object EvaluateLogicalValue(SpreadsheetNode node, EvaluationContext2 context)
    {
        if (node.Children() == null || node.Children().Count != 1)
        {
            // The message joins the worksheet name and the cell name with separators produced by
            // CellsColor.b.
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17) + context.GetCellName());
        }
        object value = ahxo((SpreadsheetNode)node.Children()[0], context);
        if (value == null)
        {
            return true;
        }
        if (value is ErrorValue3)
        {
            return value;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return !(bool)value;
        }
        double number;
        switch (typeCode)
        {
            case TypeCode.Double:
                number = (double)value;
                return number == 0d;
            // Dates are first turned into numbers with DateConverter.anfe, using the same abzi
            // setting as the numeric conversions elsewhere in this class.
            case TypeCode.DateTime:
                number = DateConverter.anfe((DateTime)value, Context2.ahgo().abzi());
                return number == 0d;
            // Strings, arrays and any other type yield a Value error rather than being parsed.
            default:
                return ErrorValue3.Value;
        }
    }

    /// <summary>
    /// Takes three numeric arguments. A non-double result from any conversion is returned as the
    /// function's value, so conversion errors pass straight through.
    /// </summary>
    private object EvaluateThreeNumberDistribution(SpreadsheetNode node, EvaluationContext2 context)
    {
        object value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        double probability = (double)value;
        // The first argument must lie in the closed range 0 to 1; for example, 1.2 gives a Num
        // error before the other arguments are evaluated.
        if (probability < 0d || probability > 1d)
        {
            return ErrorValue3.Num;
        }
        value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[1], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        double second = (double)value;
        value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[2], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        double third = (double)value;
        // The third argument may be zero but not negative; the second argument has no range check
        // here.
        if (third < 0d)
        {
            return ErrorValue3.Num;
        }
        return AggregateFunctions.awdt(probability, second, third);
    }

    /// <summary>
    /// Takes a count, a parameter and a cumulative flag. The count is truncated to int before it
    /// reaches DistributionFunctions.amyq, so 3.7 is used as 3.
    /// </summary>
    private object EvaluateIntegerDistribution(SpreadsheetNode node, EvaluationContext2 context)
    {
        object value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        double count = (double)value;
        if (count < 0d)
        {
            return ErrorValue3.Num;
        }
        value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[1], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        double parameter = (double)value;
        // Unlike the count, the parameter must be strictly positive: 0 gives a Num error.
        if (parameter <= 0d)
        {
            return ErrorValue3.Num;
        }
        value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[2], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        // Any nonzero number counts as true, so 2 or -1 select the cumulative form just as 1 does.
        bool cumulative = (double)value != 0d;
        return DistributionFunctions.amyq((int)count, parameter, cumulative);
    }

    /// <summary>
    /// Four numeric arguments are converted in order. Only the third is range-checked, and the
    /// fourth becomes a nonzero-means-true flag for AggregateFunctions.awdu.
    /// </summary>
    private object EvaluateFourArgumentDistribution(SpreadsheetNode node, EvaluationContext2 context)
    {
        object value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        double first = (double)value;
        value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[1], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        double second = (double)value;
        value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[2], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        double third = (double)value;
        if (third < 0d)
        {
            return ErrorValue3.Num;
        }
        value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[3], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        bool cumulative = (double)value != 0d;
        return AggregateFunctions.awdu(first, second, third, cumulative);
    }

    /// <summary>
    /// Converts the single argument and passes it to awdv. Any non-double conversion result, such
    /// as an error, is returned instead.
    /// </summary>
    private object EvaluateSingleDistribution(SpreadsheetNode node, EvaluationContext2 context)
    {
        object value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        return AggregateFunctions.awdv((double)value);
    }

    /// <summary>
    /// Same shape as EvaluateSingleDistribution but delegates to awds.
    /// </summary>
    private object EvaluateSingleStatistic(SpreadsheetNode node, EvaluationContext2 context)
    {
        object value = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[0], context), Context2.ahgo().abzi());
        if (!(value is double))
        {
            return value;
        }
        return AggregateFunctions.awds((double)value);
    }

    /// <summary>
    /// Discounts each contributing value by (1 + rate) raised to its period. Period 1 goes to the
    /// first value that actually contributes, and the period advances only when a value is added.
    /// With rate 0.1 and values 110 and 121, the total is 110/1.1 + 121/1.21 = 200.
    /// </summary>
    private object EvaluateNetPresentValue(SpreadsheetNode node, EvaluationContext2 context)
    {
        double total = 0d;
        object value = ahxo((SpreadsheetNode)node.Children()[0], context);
        value = ValueConverter.lhl(value, Context2.ahgo().abzi());
        if (value is ErrorValue3)
        {
            return value;
        }
        double rate = (double)value;
        // This catches any rate of -1 or lower: -1 gives 0 and -2 gives -1, both below
        // double.Epsilon, and either would make the divisor zero or let its sign alternate.
        if (rate + 1d < double.Epsilon)
        {
            return ErrorValue3.DivisionByZero;
        }
        // Empty arguments and skipped cells do not use a period, so gaps do not shift the
        // discounting of later values.
        int period = 1;
        for (int index = 1; index < node.Children().Count; index++)
        {
            value = ahxo((SpreadsheetNode)node.Children()[index], context);
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue3)
            {
                return value;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Object)
            {
                // A non-array object is ignored. An array is walked as an array of row arrays,
                // each row being cast to Array.
                Array rows = value as Array;
                if (rows == null)
                {
                    continue;
                }
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    Array row = (Array)rows.GetValue(rowIndex);
                    for (int cellIndex = 0; cellIndex < row.Length; cellIndex++)
                    {
                        object cell = row.GetValue(cellIndex);
                        if (cell == null)
                        {
                            continue;
                        }
                        if (cell is ErrorValue3)
                        {
                            return cell;
                        }
                        // Inside a range, only numbers and dates contribute. Booleans and strings
                        // in cells are skipped without using a period, unlike direct boolean and
                        // string arguments.
                        TypeCode cellType = Type.GetTypeCode(cell.GetType());
                        if (cellType == TypeCode.Double)
                        {
                            total += (double)cell / Math.Pow(1d + rate, period);
                            period++;
                        }
                        else if (cellType == TypeCode.DateTime)
                        {
                            total += DateConverter.anfe((DateTime)cell, Context2.ahgo().abzi()) / Math.Pow(1d + rate, period);
                            period++;
                        }
                    }
                }
            }
            else if (typeCode == TypeCode.Boolean)
            {
                total += ((bool)value ? 1d : 0d) / Math.Pow(1d + rate, period);
                period++;
            }
            else if (typeCode == TypeCode.Double)
            {
                total += (double)value / Math.Pow(1d + rate, period);
                period++;
            }
            else if (typeCode == TypeCode.DateTime)
            {
                total += DateConverter.anfe((DateTime)value, Context2.ahgo().abzi()) / Math.Pow(1d + rate, period);
                period++;
            }
            else if (typeCode == TypeCode.String)
            {
                // A string must pass NameValidator.adjy before parsing, and either a failed check
                // or a failed double.Parse gives a Value error. double.Parse follows the current
                // culture's number format.
                if (!NameValidator.adjy((string)value))
                {
                    return ErrorValue3.Value;
                }
                try
                {
                    double parsed = double.Parse((string)value);
                    total += parsed / Math.Pow(1d + rate, period);
                    period++;
                }
                catch
                {
                    return ErrorValue3.Value;
                }
            }
        }
        return total;
    }

    /// <summary>
    /// Collects up to five numeric arguments into fixed slots by child position and passes them to
    /// DayCountCalculator.atsc.
    /// </summary>
    private object EvaluateFiveValueFunction(SpreadsheetNode node, EvaluationContext2 context)
    {
        double[] arguments = new double[5];
        for (int index = 0; index < node.Children().Count; index++)
        {
            object value = ahxo((SpreadsheetNode)node.Children()[index], context);
            if (value == null)
            {
                // An empty argument leaves its slot at the default 0.
                continue;
            }
            if (value is ErrorValue3)
            {
                return value;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            // Only doubles are stored. Booleans and dates are neither rejected nor stored, so they
            // also leave 0, while a string gives a Value error.
            if (typeCode == TypeCode.Double)
            {
                arguments[index] = (double)value;
            }
            else if (typeCode == TypeCode.String)
            {
                return ErrorValue3.Value;
            }
        }
        return DayCountCalculator.atsc(arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
    }

    /// <summary>
    /// Same collection into five slots as EvaluateFiveValueFunction, then a zero check before
    /// calling atse.
    /// </summary>
    private object EvaluateFiveValueRatio(SpreadsheetNode node, EvaluationContext2 context)
    {
        double[] arguments = new double[5];
        for (int index = 0; index < node.Children().Count; index++)
        {
            object value = ahxo((SpreadsheetNode)node.Children()[index], context);
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue3)
            {
                return value;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Double)
            {
                arguments[index] = (double)value;
            }
            else if (typeCode == TypeCode.String)
            {
                return ErrorValue3.Value;
            }
        }
        // Division by zero is reported only when the first two slots are both zero; empty
        // arguments count as zero here, so two empty leading arguments also give this error.
        if (arguments[0] == 0d && arguments[1] == 0d)
        {
            return ErrorValue3.DivisionByZero;
        }
        return DayCountCalculator.atse(arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
    }

    /// <summary>
    /// Same five-slot collection again, with no extra checks before the result is delegated to
    /// atrx.
    /// </summary>
    private object EvaluateFiveValueTransform(SpreadsheetNode node, EvaluationContext2 context)
    {
        double[] arguments = new double[5];
        for (int index = 0; index < node.Children().Count; index++)
        {
            object value = ahxo((SpreadsheetNode)node.Children()[index], context);
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue3)
            {
                return value;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Double)
            {
                arguments[index] = (double)value;
            }
            else if (typeCode == TypeCode.String)
            {
                return ErrorValue3.Value;
            }
        }
        return DayCountCalculator.atrx(arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
    }
}
