/*
 * Private evaluation handlers for FormulaEvaluator3 that each take a function node and an
 * EvaluationContext2, evaluate child nodes through EvaluateNode, and turn the results into a
 * boolean, a number, a passed-through argument value or an ErrorValue3. Most handlers index
 * Children() directly, so the node must already carry the arguments they read; only optional
 * trailing arguments are checked against the child count. Number conversions go through
 * ValueConverter or DateConverter with the workbook's 1904 date flag, read from Context2 at each
 * call. One handler also keeps a label-to-index map in the static ColorIndexTable field, filled on
 * first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Evaluates only the first child and converts it with the workbook date-system flag; any
    /// further children are neither evaluated nor checked.
    /// </summary>
    private object EvaluateFirstArgument(SpreadsheetNode node, EvaluationContext2 context)
    {
        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateNode(argument, context);
        return ValueConverter.ConvertValue(value, Context2.GetWorkbook().IsDate1904());
    }

    /// <summary>
    /// Evaluates four required and two optional arguments strictly in order, converting each to a
    /// number. It returns the first converted value that is not a double unchanged, so no later
    /// argument is evaluated once an earlier one fails.
    /// </summary>
    private object EvaluateSixNumbers(SpreadsheetNode node, EvaluationContext2 context)
    {
        double first, second, third, fourth, fifth, sixth;
        int count = node.Children().Count;
        object value = ValueConverter.ConvertToNumber(EvaluateNode((SpreadsheetNode)node.Children()[0], context), Context2.GetWorkbook().IsDate1904());

        if (value is double)
        {
            first = (double)value;
        }
        else
        {
            return value;
        }

        value = ValueConverter.ConvertToNumber(EvaluateNode((SpreadsheetNode)node.Children()[1], context), Context2.GetWorkbook().IsDate1904());

        if (value is double)
        {
            second = (double)value;
        }
        else
        {
            return value;
        }

        value = ValueConverter.ConvertToNumber(EvaluateNode((SpreadsheetNode)node.Children()[2], context), Context2.GetWorkbook().IsDate1904());

        if (value is double)
        {
            third = (double)value;
        }
        else
        {
            return value;
        }

        // This range check runs before the fourth argument is evaluated, so second < 1 or second >
        // third gives Num even if the fourth argument would be an error. Example: arguments 10, 0,
        // 5 stop here with Num; 10, 3, 5 continue.
        if (second < 1 || second > third)
        {
            return ErrorValue3.Num;
        }

        value = ValueConverter.ConvertToNumber(EvaluateNode((SpreadsheetNode)node.Children()[3], context), Context2.GetWorkbook().IsDate1904());

        if (value is double)
        {
            fourth = (double)value;
        }
        else
        {
            return value;
        }

        // A missing fifth or sixth argument defaults to 0, which passes the sign check below.
        if (count > 4)
        {
            value = ValueConverter.ConvertToNumber(EvaluateNode((SpreadsheetNode)node.Children()[4], context), Context2.GetWorkbook().IsDate1904());

            if (value is double)
            {
                fifth = (double)value;
            }
            else
            {
                return value;
            }
        }
        else
        {
            fifth = 0;
        }

        if (count > 5)
        {
            value = ValueConverter.ConvertToNumber(EvaluateNode((SpreadsheetNode)node.Children()[5], context), Context2.GetWorkbook().IsDate1904());

            if (value is double)
            {
                sixth = (double)value;
            }
            else
            {
                return value;
            }
        }
        else
        {
            sixth = 0;
        }

        // Only the sixth value is range-checked here; a negative fifth value goes on to
        // DayCountCalculator as is.
        if (sixth < 0)
        {
            return ErrorValue3.Num;
        }

        return DayCountCalculator.Calculate(first, second, third, fourth, fifth, sixth);
    }

    /// <summary>
    /// Takes a number from the first cell of the first row of the first argument's array and
    /// gathers the remaining numbers of that array. It then hands both, plus a significance that
    /// defaults to 0.1, to ArrayStatistics.
    /// </summary>
    private object CollectNumbersFromArrays(SpreadsheetNode node, EvaluationContext2 context)
    {
        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateNode(argument, context);

        // A non-array first argument never reaches the calculation: errors pass through,
        // non-numbers give Value, and a number gives an error chosen by the second argument.
        if (!(value is Array))
        {
            if (value is ErrorValue3)
            {
                return value;
            }

            if (!(value is double))
            {
                return ErrorValue3.Value;
            }

            if (node.Children().Count <= 1)
            {
                return ErrorValue3.Num;
            }

            argument = (SpreadsheetNode)node.Children()[1];
            value = EvaluateNode(argument, context);

            if (value is double)
            {
                // Adding 1 and comparing against Epsilon picks out second arguments of about -1 or
                // less: -1 gives 0 <= Epsilon and so Value, while 0 or 2 give Num.
                if ((double)value + 1 <= double.Epsilon)
                {
                    return ErrorValue3.Value;
                }

                return ErrorValue3.Num;
            }
            else if (value is ErrorValue3)
            {
                return value;
            }

            return ErrorValue3.Value;
        }

        Array rows = (Array)value;

        object item = rows.GetValue(0);

        // The first row must itself be an array; a flat array of scalars gives Num.
        if (!(item is Array))
        {
            return ErrorValue3.Num;
        }

        double target = 0;

        object head = ValueConverter.ConvertToNumber(((Array)item).GetValue(0), Context2.GetWorkbook().IsDate1904());

        if (head is double)
        {
            target = (double)head;
        }
        else
        {
            return head;
        }

        ArrayList numbers = new ArrayList();

        // With several rows the data is read down column 0 from row 1; with a single row it is
        // read across that row from column 1. Example: {{5, 1, 2, 3}} gives target 5 and data 1,
        // 2, 3.
        if (rows.Length > 1)
        {
            for (int row = 1; row < rows.Length; row++)
            {
                item = rows.GetValue(row);

                if (!(item is Array))
                {
                    continue;
                }

                object cell = ((Array)item).GetValue(0);

                if (cell == null)
                {
                    continue;
                }

                if (cell is ErrorValue3)
                {
                    return cell;
                }

                // Cells that are neither double nor DateTime, such as strings or booleans, are
                // skipped without error in this column path, unlike the single-row path below.
                switch (Type.GetTypeCode(cell.GetType()))
                {
                    case TypeCode.Double:
                        numbers.Add(cell);
                        break;
                    case TypeCode.DateTime:
                        numbers.Add(DateConverter.ToSerialNumber((DateTime)cell, Context2.GetWorkbook().IsDate1904()));
                        break;
                }
            }
        }
        else
        {
            rows = (Array)rows.GetValue(0);

            for (int column = 1; column < rows.Length; column++)
            {
                item = rows.GetValue(column);

                if (item == null)
                {
                    continue;
                }

                // In the single-row path every non-null cell must convert to a number; the first
                // that does not is returned as the result.
                item = ValueConverter.ConvertToNumber(item, Context2.GetWorkbook().IsDate1904());

                if (item is double)
                {
                    numbers.Add(item);
                }
                else
                {
                    return item;
                }
            }
        }

        // Empty data, for example a one-row array holding only the target, gives Num.
        if (numbers.Count < 1)
        {
            return ErrorValue3.Num;
        }

        double[] data = (double[])numbers.ToArray(typeof(double));
        double significance = 0.1;

        if (node.Children().Count > 1)
        {
            argument = (SpreadsheetNode)node.Children()[1];
            value = EvaluateNode(argument, context);

            // A second argument that is not a double, including an error, is ignored and the 0.1
            // default stays.
            if (value is double)
            {
                significance = (double)value;
            }
        }

        ArrayStatistics statistics = new ArrayStatistics();

        return statistics.Calculate(target, data, significance);
    }

    /// <summary>
    /// Error results go to IsSkippableKind and jagged object[][] grids to MapCellGrid; any other
    /// value, including a rectangular object[,] array, gives false.
    /// </summary>
    private object ExtractTableValue(SpreadsheetNode node, EvaluationContext2 context)
    {
        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateNode(argument, context);

        if (value is ErrorValue3)
        {
            return FormulaTextConverter.IsSkippableKind((ErrorValue3)value);
        }
        else if (value is object[][])
        {
            return FormulaTextConverter.MapCellGrid((object[][])value);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the first argument unchanged unless it is one of the seven listed error kinds, in
    /// which case the second argument is evaluated and returned instead. The second child is
    /// evaluated only in that case, and an ErrorValue3 outside the list falls to the default branch
    /// and is returned as is.
    /// </summary>
    private object SelectResultByErrorCode(SpreadsheetNode node, EvaluationContext2 context)
    {
        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateNode(argument, context);

        if (value is ErrorValue3)
        {
            ErrorValue3 error = (ErrorValue3)value;

            switch (error)
            {
                case ErrorValue3.Null:
                case ErrorValue3.NotAvailable:
                case ErrorValue3.Reference:
                case ErrorValue3.Name:
                case ErrorValue3.Num:
                case ErrorValue3.DivisionByZero:
                case ErrorValue3.Value:
                    argument = (SpreadsheetNode)node.Children()[1];
                    return EvaluateNode(argument, context);
                default:
                    break;
            }
        }

        return value;
    }

    /// <summary>
    /// Gives true for any Array and for six error kinds; NotAvailable is not in the list, so it
    /// gives false, as does every value that is neither an array nor an error.
    /// </summary>
    private object IsArrayOrErrorValue(SpreadsheetNode node, EvaluationContext2 context)
    {
        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateNode(argument, context);

        if (value is Array)
        {
            return true;
        }

        if (value is ErrorValue3)
        {
            switch ((ErrorValue3)value)
            {
                case ErrorValue3.Null:
                case ErrorValue3.Reference:
                case ErrorValue3.Name:
                case ErrorValue3.Num:
                case ErrorValue3.DivisionByZero:
                case ErrorValue3.Value:
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gives true only for the NotAvailable error; every other error and every non-error value
    /// gives false.
    /// </summary>
    private object IsSpecificErrorCode(SpreadsheetNode node, EvaluationContext2 context)
    {
        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateNode(argument, context);

        if (value is ErrorValue3)
        {
            return ((ErrorValue3)value) == ErrorValue3.NotAvailable;
        }

        return false;
    }

    private object IsNumericTypeValue(SpreadsheetNode node, EvaluationContext2 context)
    {
        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateNode(argument, context);

        if (value == null)
        {
            return false;
        }

        // Arrays are handed to ArrayOperations.BuildBooleanMask and its result is returned instead
        // of a single boolean.
        if (value is Array)
        {
            return ArrayOperations.BuildBooleanMask(value);
        }

        // Only boxed double and DateTime values count; strings holding digits, booleans and errors
        // give false.
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Double:
            case TypeCode.DateTime:
                return true;
        }

        return false;
    }

    private object GetRangeSizeOrOne(SpreadsheetNode node, EvaluationContext2 context)
    {
        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];

        // Reads the first payload byte of the first child before any evaluation, so that child
        // must carry a non-empty payload. Kind 17 is evaluated normally, kind 21 returns its child
        // count as a boxed int rather than a double, and every other kind returns 1.0.
        byte kind = argument.Payload()[0];

        switch (kind)
        {
            case 17:
                return EvaluateNode(argument, context);
            case 21:
                return argument.Children().Count;
            default:
                return 1.0d;
        }
    }

    /// <summary>
    /// Selects one of eight value checks by the node's label, after evaluating the first child
    /// once.
    /// </summary>
    private object ResolveColorIndexOrValue(SpreadsheetNode node, EvaluationContext2 context)
    {
        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateNode(argument, context);

        // A null value gives true only under the isblank label; every other label, and a missing
        // label, turns null into false at the next check.
        if (node.Label() != null && node.Label().Equals("isblank"))
        {
            if (value == null)
            {
                return true;
            }
        }

        if (value == null)
        {
            return false;
        }

        string label;

        if ((label = node.Label()) != null)
        {
            // The map is built on the first call that reaches here with a label and is then reused
            // from the static field by later calls.
            if (ColorIndexTable.InfoFunctionIndex == null)
            {
                Dictionary<string, int> indexMap = new Dictionary<string, int>(8);
                indexMap.Add("isblank", 0);
                indexMap.Add("iserr", 1);
                indexMap.Add("iserror", 2);
                indexMap.Add("islogical", 3);
                indexMap.Add("isna", 4);
                indexMap.Add("isnontext", 5);
                indexMap.Add("isnumber", 6);
                indexMap.Add("istext", 7);
                ColorIndexTable.InfoFunctionIndex = indexMap;
            }
            int index;

            // Labels not in the map fall through to the final return null.
            if (ColorIndexTable.InfoFunctionIndex.TryGetValue(label, out index))
            {
                // Indexes 0 and 4, 1 and 3, and 2 and 6 call the same ValueCoercion method name,
                // the second of each pair with the workbook date flag as an extra argument.
                switch (index)
                {
                    case 0:
                        return ValueCoercion.CheckBlankOrNotAvailable(value);
                    case 1:
                        return ValueCoercion.CheckErrOrLogical(value);
                    case 2:
                        return ValueCoercion.CheckErrorOrNumber(value);
                    case 3:
                        return ValueCoercion.CheckErrOrLogical(value, Context2.GetWorkbook().IsDate1904());
                    case 4:
                        return ValueCoercion.CheckBlankOrNotAvailable(value, Context2.GetWorkbook().IsDate1904());
                    case 5:
                        return ValueCoercion.IsNonText(value);
                    case 6:
                        return ValueCoercion.CheckErrorOrNumber(value, Context2.GetWorkbook().IsDate1904());
                    case 7:
                        return value is string;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Decides whether the first child denotes a range, mostly from the first byte of its payload;
    /// with no payload the child is evaluated instead.
    /// </summary>
    private object IsValidCellReference(SpreadsheetNode node, EvaluationContext2 context)
    {
        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
        const byte labelKey = 4;

        if (argument.Payload() == null || argument.Payload().Length == 0)
        {
            object value = EvaluateNode(argument, context);

            if (value == null)
            {
                return false;
            }

            // String results and other results that are not ranges are judged by comparing the
            // child's label with the value returned by CellsColor.b; a null result gives false.
            if (value is string)
            {
                return argument.Label() == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", labelKey);
            }

            if (value is CellRange5)
            {
                return true;
            }

            return argument.Label() == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", labelKey);
        }

        byte kind = argument.Payload()[0];

        // Kinds in the first group give true and kinds in the second group give false, both
        // without evaluating the child.
        switch (kind)
        {
            case 36:
            case 37:
            case 44:
            case 45:
            case 58:
            case 59:
            case 68:
            case 69:
            case 76:
            case 77:
            case 90:
            case 91:
            case 100:
            case 101:
            case 108:
            case 109:
            case 122:
            case 123:
                return true;
            case 22:
            case 23:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 64:
            case 96:
                return false;
            case 35:
            case 67:
            case 99:
                // For these kinds, an empty name list gives false. Otherwise a two-byte index read
                // from payload offset 1 is treated as one-based, and the result is true when that
                // name's GetRange returns a non-null range.
                if (Context2.GetNameScope().GetNames().Count == 0)
                {
                    return false;
                }

                ushort nameIndex = BitConverter.ToUInt16(argument.Payload(), 1);

                CellFormulaSource source = Context2.GetNameScope().GetNames().GetAt(nameIndex - 1);

                return source.GetRange(0, 0, false) != null;
        }

        // Any other kind is evaluated and counts only if it yields a CellRange5.
        object result = EvaluateNode(argument, context);

        if (result == null)
        {
            return false;
        }

        return result is CellRange5;
    }

    /// <summary>
    /// True only for a null evaluation result; empty strings, zero and errors give false.
    /// </summary>
    private object IsBlankArgument(SpreadsheetNode node, EvaluationContext2 context)
    {
        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateNode(argument, context);

        if (value == null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Parses a text argument as a date and returns its whole-day serial number.
    /// </summary>
    private object ParseDateArgument(SpreadsheetNode node, EvaluationContext2 context)
    {
        SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateNode(argument, context);

        // Errors pass through and a null argument gives 0.0; numbers, booleans and arrays give
        // Value because only strings are parsed.
        if (value is ErrorValue3)
        {
            return value;
        }
        else if (value == null)
        {
            return 0.0;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());

        if (typeCode != TypeCode.String)
        {
            return ErrorValue3.Value;
        }

        string text = (string)value;

        try
        {
            double serial;
            // DateTime.Parse uses the current culture, so the same text can parse differently
            // under other culture settings. Any parse failure is caught below and becomes Value.
            DateTime date = DateTime.Parse(text);

            // Flooring drops the time of day: text that converts to serial 45000.75 gives 45000. A
            // serial at or below zero gives Value.
            serial = Math.Floor(DateConverter.ToSerialNumber(date, Context2.GetWorkbook().IsDate1904()));

            if (serial <= 0)
            {
                return ErrorValue3.Value;
            }

            return serial;
        }
        catch
        {
            return ErrorValue3.Value;
        }
    }
}
