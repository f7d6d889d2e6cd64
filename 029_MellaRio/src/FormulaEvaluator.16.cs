/*
 * Implements a group of spreadsheet-function evaluators on the partial FormulaEvaluator class.
 * Each takes a parse node and the cell being computed, evaluates child nodes through Evaluate, and
 * returns either a value or an ErrorValue2. Several convert their arguments using the workbook's
 * 1904 date flag from Context.BookModel(), and they stop at the first argument that is not a
 * double, returning that argument unchanged. The error-checking evaluators sort ErrorValue2
 * members with switch statements whose covered sets differ from method to method.
 * EvaluateTypeConversion fills a shared static name table in FunctionTable on first use, then
 * dispatches on the index it finds there.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Only the first child is evaluated, so any further children are ignored. Its result goes
    /// through ToNumericValue with the workbook's 1904 date flag.
    /// </summary>
    private object EvaluateUnary2(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.GetChildren()[0];
        object arg = this.Evaluate(argument, cell);
        return CellValueHelpers.ToNumericValue(arg, this.Context.BookModel().IsDate1904());
    }

    private object EvaluateDoubleArguments(FormulaNode2 node, Cell3 cell)
    {
        // The child count is read once and decides whether the optional fifth and sixth arguments
        // are evaluated. At least four children are required.
        int count = node.GetChildren().Count;
        object value = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)node.GetChildren()[0], cell), this.Context.BookModel().IsDate1904());
        // An argument counts as numeric only if FormatCellText yields a double. Anything else,
        // such as an error, is returned as the function's result, and later arguments are not
        // evaluated.
        if (!(value is double))
        {
            return value;
        }
        double first = (double)value;
        value = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)node.GetChildren()[1], cell), this.Context.BookModel().IsDate1904());
        if (!(value is double))
        {
            return value;
        }
        double second = (double)value;
        value = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)node.GetChildren()[2], cell), this.Context.BookModel().IsDate1904());
        if (!(value is double))
        {
            return value;
        }
        double third = (double)value;
        // The second argument must lie in [1, third]. For example, second=0 or second=5 with
        // third=3 gives Num. This is checked before the fourth argument is evaluated, so a range
        // failure skips it.
        if (second < 1.0 || second > third)
        {
            return ErrorValue2.Num;
        }
        value = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)node.GetChildren()[3], cell), this.Context.BookModel().IsDate1904());
        if (!(value is double))
        {
            return value;
        }
        double fourth = (double)value;
        // Fifth and sixth default to 0.0 when absent.
        double fifth = 0.0;
        double sixth = 0.0;
        if (count > 4)
        {
            value = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)node.GetChildren()[4], cell), this.Context.BookModel().IsDate1904());
            if (!(value is double))
            {
                return value;
            }
            fifth = (double)value;
            if (count > 5)
            {
                value = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)node.GetChildren()[5], cell), this.Context.BookModel().IsDate1904());
                if (!(value is double))
                {
                    return value;
                }
                sixth = (double)value;
            }
        }
        // Only a negative sixth argument is rejected, so the default 0.0 passes.
        if (sixth < 0.0)
        {
            return ErrorValue2.Num;
        }
        return FinancialFunctions.Calculate(first, second, third, fourth, fifth, sixth);
    }

    private object EvaluateArrayStatistic(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.GetChildren()[0];
        object result = this.Evaluate(argument, cell);
        // A non-array first argument never reaches the calculation. An error is propagated, a
        // non-double gives Value, and a missing second argument gives Num. Otherwise the second
        // argument decides between Value and Num.
        if (!(result is Array))
        {
            if (result is ErrorValue2)
            {
                return result;
            }
            if (!(result is double))
            {
                return ErrorValue2.Value;
            }
            if (node.GetChildren().Count <= 1)
            {
                return ErrorValue2.Num;
            }
            argument = (FormulaNode2)node.GetChildren()[1];
            result = this.Evaluate(argument, cell);
            if (!(result is double))
            {
                if (result is ErrorValue2)
                {
                    return result;
                }
                return ErrorValue2.Value;
            }
            // This holds when the second value is at most about -1. For example, -1 gives 0 <=
            // Epsilon and returns Value, while 0.1 falls through to Num.
            if ((double)result + 1.0 <= double.Epsilon)
            {
                return ErrorValue2.Value;
            }
            return ErrorValue2.Num;
        }
        Array array = (Array)result;
        object value = array.GetValue(0);
        double first = 0.0;
        // The first argument must be an array of arrays. Element [0][0] is converted and becomes
        // `first`, and it must be a double.
        if (!(value is Array))
        {
            return ErrorValue2.Num;
        }
        object converted = CellValueHelpers.FormatCellText(((Array)value).GetValue(0), this.Context.BookModel().IsDate1904());
        if (!(converted is double))
        {
            return converted;
        }
        first = (double)converted;
        ArrayList arrayList = new ArrayList();
        // With one outer element the data is a single row, and values are taken from index 1
        // onward in that row. For {{-100,30,40,50}}, first=-100 and values=[30,40,50].
        if (array.Length == 1)
        {
            array = (Array)array.GetValue(0);
            int index = 1;
            while (index < array.Length)
            {
                value = array.GetValue(index);
                // Null cells are skipped. Any other entry that does not convert to a double is
                // returned as the result.
                if (value != null)
                {
                    value = CellValueHelpers.FormatCellText(value, this.Context.BookModel().IsDate1904());
                    if (!(value is double))
                    {
                        return value;
                    }
                    arrayList.Add(value);
                }
                index++;
            }
        }
        else
        {
            // With several outer elements, only the first cell of each row from index 1 is used.
            // Errors are returned, doubles are kept, DateTimes become serial dates, and other
            // types are silently skipped.
            int index = 1;
            while (index < array.Length)
            {
                value = array.GetValue(index);
                if (value is Array)
                {
                    object element = ((Array)value).GetValue(0);
                    if (element != null)
                    {
                        if (element is ErrorValue2)
                        {
                            return element;
                        }
                        TypeCode typeCode = Type.GetTypeCode(element.GetType());
                        if (typeCode == TypeCode.Double)
                        {
                            arrayList.Add(element);
                        }
                        else if (typeCode == TypeCode.DateTime)
                        {
                            arrayList.Add(DateConverter.ToSerialDate((DateTime)element, this.Context.BookModel().IsDate1904()));
                        }
                    }
                }
                index++;
            }
        }
        // At least one value after `first` is required.
        if (arrayList.Count < 1)
        {
            return ErrorValue2.Num;
        }
        double[] values = (double[])arrayList.ToArray(typeof(double));
        // The guess stays 0.1 unless the second argument evaluates to a double. A non-double
        // second argument is ignored here rather than reported.
        double initial_guess = 0.1;
        if (node.GetChildren().Count > 1)
        {
            argument = (FormulaNode2)node.GetChildren()[1];
            result = this.Evaluate(argument, cell);
            if (result is double)
            {
                initial_guess = (double)result;
            }
        }
        StatisticsCalculator calculator = new StatisticsCalculator();
        return calculator.Calculate(first, values, initial_guess);
    }

    private object EvaluateArrayMask(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.GetChildren()[0];
        object result = this.Evaluate(argument, cell);
        // For a scalar error, this set includes GettingData. In the array branches below,
        // GettingData maps to false.
        if (result is ErrorValue2)
        {
            switch ((ErrorValue2)result)
            {
                case ErrorValue2.Null:
                case ErrorValue2.NotAvailable:
                case ErrorValue2.DivisionByZero:
                case ErrorValue2.Reference:
                case ErrorValue2.Num:
                case ErrorValue2.Name:
                case ErrorValue2.GettingData:
                case ErrorValue2.Value:
                    return true;
            }
            return false;
        }
        // Any other non-array value, including null, yields false.
        if (!(result is Array))
        {
            return false;
        }
        Array array = (Array)result;
        object row = array.GetValue(0);
        // The mask has one row per outer element and is filled with boxed bools in the shape of
        // the input.
        object[][] mask = new object[array.Length][];
        // When the first element is not itself an array, the input is treated as a flat list, and
        // each entry gets a one-element mask row.
        if (!(row is Array))
        {
            int index = 0;
            while (index < array.Length)
            {
                mask[index] = new object[1];
                row = array.GetValue(index);
                if (row is ErrorValue2)
                {
                    switch ((ErrorValue2)row)
                    {
                        case ErrorValue2.Null:
                        case ErrorValue2.NotAvailable:
                        case ErrorValue2.DivisionByZero:
                        case ErrorValue2.Reference:
                        case ErrorValue2.Num:
                        case ErrorValue2.Name:
                        case ErrorValue2.Value:
                            mask[index][0] = true;
                            break;
                        default:
                            mask[index][0] = false;
                            break;
                    }
                }
                else
                {
                    mask[index][0] = false;
                }
                index++;
            }
        }
        else
        {
            // The width comes from the first row. A null row is filled with false across that
            // width. A non-null row fills only its own length, so cells past a shorter row's end
            // stay null.
            int width = ((Array)row).Length;
            int rowIndex = 0;
            while (rowIndex < array.Length)
            {
                mask[rowIndex] = new object[width];
                row = array.GetValue(rowIndex);
                if (row == null)
                {
                    int column = 0;
                    while (column < width)
                    {
                        mask[rowIndex][column] = false;
                        column++;
                    }
                }
                else
                {
                    Array cells = (Array)row;
                    int column = 0;
                    while (column < cells.Length)
                    {
                        object item = cells.GetValue(column);
                        if (item is ErrorValue2)
                        {
                            switch ((ErrorValue2)item)
                            {
                                case ErrorValue2.Null:
                                case ErrorValue2.NotAvailable:
                                case ErrorValue2.DivisionByZero:
                                case ErrorValue2.Reference:
                                case ErrorValue2.Num:
                                case ErrorValue2.Name:
                                case ErrorValue2.Value:
                                    mask[rowIndex][column] = true;
                                    break;
                                default:
                                    mask[rowIndex][column] = false;
                                    break;
                            }
                        }
                        else
                        {
                            mask[rowIndex][column] = false;
                        }
                        column++;
                    }
                }
                rowIndex++;
            }
        }
        return mask;
    }

    private object EvaluateFirstNonError(FormulaNode2 node, Cell3 cell)
    {
        // A non-error result is returned directly.
        FormulaNode2 argument = (FormulaNode2)node.GetChildren()[0];
        object result = this.Evaluate(argument, cell);
        if (!(result is ErrorValue2))
        {
            return result;
        }
        switch ((ErrorValue2)result)
        {
            case ErrorValue2.Null:
            case ErrorValue2.NotAvailable:
            case ErrorValue2.DivisionByZero:
            case ErrorValue2.Reference:
            case ErrorValue2.Num:
            case ErrorValue2.Name:
            case ErrorValue2.Value:
                // The second child is evaluated only for these error codes. Other codes, such as
                // GettingData, are returned unchanged.
                argument = (FormulaNode2)node.GetChildren()[1];
                return this.Evaluate(argument, cell);
        }
        return result;
    }

    private object EvaluateIsNonScalar(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.GetChildren()[0];
        object result = this.Evaluate(argument, cell);
        // Any array yields true without inspecting its contents.
        if (result is Array)
        {
            return true;
        }
        if (!(result is ErrorValue2))
        {
            return false;
        }
        // NotAvailable and GettingData are absent from this set, so they yield false. Every other
        // non-array, non-error value also yields false.
        switch ((ErrorValue2)result)
        {
            case ErrorValue2.Null:
            case ErrorValue2.DivisionByZero:
            case ErrorValue2.Reference:
            case ErrorValue2.Num:
            case ErrorValue2.Name:
            case ErrorValue2.Value:
                return true;
        }
        return false;
    }

    private object EvaluateIsNotAvailable(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.GetChildren()[0];
        object result = this.Evaluate(argument, cell);
        if (result is ErrorValue2)
        {
            // Only NotAvailable gives true. Arrays, other errors and plain values give false.
            return (ErrorValue2)result == ErrorValue2.NotAvailable;
        }
        return false;
    }

    private object EvaluateIsNumeric(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.GetChildren()[0];
        object result = this.Evaluate(argument, cell);
        // A blank result (null) is not numeric.
        if (result == null)
        {
            return false;
        }
        if (result is Array)
        {
            // Array results are handed to JaggedArrayZalnenor.FlagTypedElements, and its result is
            // returned as is.
            return JaggedArrayZalnenor.FlagTypedElements(result);
        }
        TypeCode typeCode = Type.GetTypeCode(result.GetType());
        // Doubles and DateTimes count as numeric. Strings, bools and errors give false.
        switch (typeCode)
        {
            case TypeCode.Double:
            case TypeCode.DateTime:
                return true;
        }
        return false;
    }

    private object EvaluateCount(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.GetChildren()[0];
        // The first token byte of the argument is inspected before any evaluation.
        byte type = argument.GetTokenBytes()[0];
        if (type == 17)
        {
            // Only for token byte 17 is the argument evaluated, and its result is returned as is.
            return this.Evaluate(argument, cell);
        }
        if (type == 21)
        {
            // For token byte 21 the argument's child count is returned as a boxed int, not a
            // double. Any other token gives 1.0.
            return argument.GetChildren().Count;
        }
        return 1.0;
    }

    private object EvaluateTypeConversion(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.GetChildren()[0];
        // The argument is evaluated before the name is checked, so it is evaluated even when the
        // name turns out to be unknown or null.
        object result = this.Evaluate(argument, cell);
        string text;
        if ((text = node.GetName()) != null)
        {
            // The shared name-to-index table is built on the first call and reused afterwards.
            // Keys come from RecordTableEnumerator.b with key 5, and each maps to an index from 0
            // to 7 that the switch below handles.
            if (FunctionTable.TypeConversionNames == null)
            {
                int stringKey = 5;
                FunctionTable.TypeConversionNames = new Dictionary<string, int>(8)
                {
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                        0
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                        1
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                        2
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                        3
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                        4
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                        5
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                        6
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                        7
                    }
                };
            }
            int num;
            // A name not found in the table falls through to null, the same result as a null name.
            if (FunctionTable.TypeConversionNames.TryGetValue(text, out num))
            {
                switch (num)
                {
                    case 0:
                        // An error argument is propagated. Otherwise the result is true only when
                        // the value is a bool.
                        if (result is ErrorValue2)
                        {
                            return result;
                        }
                        return result is bool;
                    case 1:
                        return CellValueConverter.ConvertValueC(result);
                    case 2:
                        return CellValueConverter.ConvertValueD(result);
                    case 3:
                        // Cases 3, 4 and 6 pass the workbook's 1904 date flag to their converter.
                        // Cases 1, 2, 5 and 7 call the overloads without it.
                        return CellValueConverter.ConvertValueC(result, this.Context.BookModel().IsDate1904());
                    case 4:
                        return CellValueConverter.ConvertValueD(result, this.Context.BookModel().IsDate1904());
                    case 5:
                        return CellValueConverter.ConvertValueB(result);
                    case 6:
                        return CellValueConverter.ConvertValueB(result, this.Context.BookModel().IsDate1904());
                    case 7:
                        return CellValueConverter.ConvertValueA(result);
                }
            }
        }
        return null;
    }

    private object EvaluateIsBlank(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.GetChildren()[0];
        object result = this.Evaluate(argument, cell);
        // Only a null result counts as blank, so an empty string or zero gives false.
        if (result == null)
        {
            return true;
        }
        return false;
    }

    private object EvaluateDateValue(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.GetChildren()[0];
        object result = this.Evaluate(argument, cell);
        if (result is ErrorValue2)
        {
            return result;
        }
        // A blank argument gives 0.0, and any non-string type gives Value.
        if (result == null)
        {
            return 0.0;
        }
        TypeCode typeCode = Type.GetTypeCode(result.GetType());
        if (typeCode != TypeCode.String)
        {
            return ErrorValue2.Value;
        }
        string text = (string)result;
        object results;
        try
        {
            // DateTime.Parse uses the current culture. The serial date is floored to drop the time
            // of day, so 45000.75 becomes 45000. A result of zero or below becomes Value.
            double num = Math.Floor(DateConverter.ToSerialDate(DateTime.Parse(text), this.Context.BookModel().IsDate1904()));
            if (num <= 0.0)
            {
                results = ErrorValue2.Value;
            }
            else
            {
                results = num;
            }
        }
        catch
        {
            results = ErrorValue2.Value;
        }
        return results;
    }
}
