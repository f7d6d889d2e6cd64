using System;
using System.Linq;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Expression;
using System.Data;
using System.Data.OleDb;
using System.Xml.XPath;
using MellaRio.Core.Spreadsheet;
using MellaRio.Utilities;
using MellaRio.Core.Parsing;
using MellaRio.Core;
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.QueryTable;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Shapes.Charts;
internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Returns the largest counted value. For example, arguments 3, an array {{5, "x"}, null row}
    /// and 2 give 5: the 3 seeds the result, 5 in the array replaces it, "x" and the null row are
    /// skipped, and 2 is smaller.
    /// </summary>
    private object EvaluateWithDates(FormulaNode2 node, Cell3 cell)
    {
        // A null list, an empty list or more than 30 arguments all throw the same RecordException,
        // carrying the text from RecordTableEnumerator.b plus the workbook's aead().jsx() value
        // and the cell address, so callers cannot tell the three cases apart from the exception.
        if (node.pdj() == null)
        {
            throw new RecordException(ErrorCode.const_5, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Workbook2().aead().jsx(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Address()));
        }
        if (node.pdj().Count == 0)
        {
            throw new RecordException(ErrorCode.const_5, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Workbook2().aead().jsx(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Address()));
        }
        if (node.pdj().Count > 30)
        {
            throw new RecordException(ErrorCode.const_5, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Workbook2().aead().jsx(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Address()));
        }
        // The result starts at zero, so isFirst is what lets the first counted value replace it;
        // without the flag, arguments that are all negative would wrongly report 0 as their
        // maximum.
        double result = 0d;
        bool isFirst = true;
        for (int index = 0; index < node.pdj().Count; index++)
        {
            FormulaNode2 argument = (FormulaNode2)node.pdj()[index];
            object value = this.Evaluate(argument, cell);
            // A null result counts as no value and leaves both result and isFirst untouched.
            if (value == null)
            {
                continue;
            }
            // This check comes before the array branch, so an error from any argument wins even
            // after numbers have been counted; errors stored inside an array are not caught here.
            if (value is ErrorValue2)
            {
                return value;
            }
            // Each element of the outer array is cast to Array and treated as one row; a null row
            // is skipped.
            if (value is Array)
            {
                Array rows = (Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    Array row = (Array)rows.GetValue(rowIndex);
                    if (row == null)
                    {
                        continue;
                    }
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object item = row.GetValue(columnIndex);
                        // Inside arrays only double items count; booleans, strings, dates and
                        // ErrorValue2 items are all skipped without effect.
                        if (item == null || !(item is double))
                        {
                            continue;
                        }
                        double number = (double)item;
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number > result)
                        {
                            result = number;
                        }
                    }
                }
                continue;
            }
            // Scalars are dispatched on their runtime type code, and types not listed here are
            // ignored.
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    {
                        // A boolean counts only when the argument's pdh() bytes exist and the
                        // first byte is one of 9 to 14, 29, 33 or 34; otherwise it is ignored like
                        // a non-numeric value.
                        if (argument.pdh() == null)
                        {
                            break;
                        }
                        byte token = argument.pdh()[0];
                        if (!((token >= 9 && token <= 14) || token == 29 || token == 33 || token == 34))
                        {
                            break;
                        }
                        // True acts as 1 and false as 0; for example, with a running result of -2,
                        // true lifts it to 1, and false alone leaves the initial 0 as the first
                        // counted value.
                        if ((bool)value)
                        {
                            if (result < 1d || isFirst)
                            {
                                result = 1d;
                            }
                        }
                        else if (result < 0d)
                        {
                            result = 0d;
                        }
                        isFirst = false;
                        break;
                    }
                case TypeCode.Double:
                    {
                        double number = (double)value;
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number > result)
                        {
                            result = number;
                        }
                        break;
                    }
                case TypeCode.DateTime:
                    {
                        // Dates are turned into a double by DateConverter.asia, using the book
                        // model's xga() value, and are then compared like plain numbers.
                        double dateTime = (double)DateConverter.asia((DateTime)value, this.Context2.BookModel().xga());
                        if (isFirst)
                        {
                            result = dateTime;
                            isFirst = false;
                        }
                        else if (dateTime > result)
                        {
                            result = dateTime;
                        }
                        break;
                    }
                case TypeCode.String:
                    // A string is ignored unless the argument's first pdh() byte is 23, in which
                    // case evaluation stops and ErrorValue2 8 is returned.
                    if (argument.pdh() != null && argument.pdh()[0] == 23)
                    {
                        return (ErrorValue2)8;
                    }
                    break;
            }
        }
        // Returns 0 when no argument contributed, for example when every argument was null or a
        // skipped string.
        if (!isFirst)
        {
            return result;
        }
        return 0d;
    }
    /// <summary>
    /// Mirror of the maximum evaluator, with every comparison reversed so that the smallest counted
    /// value is kept. For example, arguments 4, an array {{-1, true}} and a date give -1, unless
    /// the date converts to something smaller.
    /// </summary>
    private object EvaluateArrayOperand(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj() == null)
        {
            throw new RecordException(ErrorCode.const_5, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), cell.Workbook2().aead().jsx(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), cell.Address()));
        }
        if (node.pdj().Count == 0)
        {
            throw new RecordException(ErrorCode.const_5, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), cell.Workbook2().aead().jsx(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), cell.Address()));
        }
        if (node.pdj().Count > 30)
        {
            throw new RecordException(ErrorCode.const_5, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), cell.Workbook2().aead().jsx(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), cell.Address()));
        }
        double result = 0d;
        bool isFirst = true;
        for (int index = 0; index < node.pdj().Count; index++)
        {
            FormulaNode2 argument = (FormulaNode2)node.pdj()[index];
            object value = this.Evaluate(argument, cell);
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            // The array rules match the maximum evaluator: only double items count, so booleans
            // and errors inside arrays never lower the result.
            if (value is Array)
            {
                Array rows = (Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    Array row = (Array)rows.GetValue(rowIndex);
                    if (row == null)
                    {
                        continue;
                    }
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object item = row.GetValue(columnIndex);
                        if (item == null || !(item is double))
                        {
                            continue;
                        }
                        double number = (double)item;
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number < result)
                        {
                            result = number;
                        }
                    }
                }
                continue;
            }
            switch (Type.GetTypeCode(value.GetType()))
            {
                // Boolean arguments follow the same pdh() rule, with true counting as 1 and false
                // as 0; a true value lowers the result to 1 only when it is first or the current
                // result is above 1.
                case TypeCode.Boolean:
                    {
                        if (argument.pdh() == null)
                        {
                            break;
                        }
                        byte token = argument.pdh()[0];
                        if (!((token >= 9 && token <= 14) || token == 29 || token == 33 || token == 34))
                        {
                            break;
                        }
                        if ((bool)value)
                        {
                            if (result > 1d || isFirst)
                            {
                                result = 1d;
                            }
                        }
                        else if (result > 0d)
                        {
                            result = 0d;
                        }
                        isFirst = false;
                        break;
                    }
                case TypeCode.Double:
                    {
                        double number = (double)value;
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number < result)
                        {
                            result = number;
                        }
                        break;
                    }
                case TypeCode.DateTime:
                    {
                        double dateTime = (double)DateConverter.asia((DateTime)value, this.Context2.BookModel().xga());
                        if (isFirst)
                        {
                            result = dateTime;
                            isFirst = false;
                        }
                        else if (dateTime < result)
                        {
                            result = dateTime;
                        }
                        break;
                    }
                // Same string rule as the maximum evaluator: the pdh() byte 23 yields ErrorValue2
                // 8, and any other string is skipped.
                case TypeCode.String:
                    if (argument.pdh() != null && argument.pdh()[0] == 23)
                    {
                        return (ErrorValue2)8;
                    }
                    break;
            }
        }
        if (!isFirst)
        {
            return result;
        }
        return 0d;
    }
    private object EvaluateWithCoercion(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj() == null)
        {
            throw new RecordException(ErrorCode.const_5, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Workbook2().aead().jsx(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Address()));
        }
        if (node.pdj().Count == 0)
        {
            throw new RecordException(ErrorCode.const_5, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Workbook2().aead().jsx(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Address()));
        }
        if (node.pdj().Count > 30)
        {
            throw new RecordException(ErrorCode.const_5, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Workbook2().aead().jsx(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Address()));
        }
        double result = 0d;
        bool isFirst = true;
        for (int index = 0; index < node.pdj().Count; index++)
        {
            FormulaNode2 argument = (FormulaNode2)node.pdj()[index];
            object value = this.Evaluate(argument, cell);
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            if (value is Array)
            {
                Array rows = (Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    Array row = (Array)rows.GetValue(rowIndex);
                    if (row == null)
                    {
                        continue;
                    }
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object item = row.GetValue(columnIndex);
                        item = CellValueHelpers.ToDoubleValue(item, this.Context2.BookModel().xga());
                        if (item is ErrorValue2)
                        {
                            return item;
                        }
                        double number = (double)item;
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number > result)
                        {
                            result = number;
                        }
                    }
                }
                continue;
            }
            // Scalars of any type, booleans and strings included, are converted with the book
            // model's xga() value, and there are no pdh() token checks in this path.
            value = CellValueHelpers.ToDoubleValue(value, this.Context2.BookModel().xga());
            if (value is ErrorValue2)
            {
                return value;
            }
            double scalar = (double)value;
            if (isFirst)
            {
                result = scalar;
                isFirst = false;
            }
            else if (scalar > result)
            {
                result = scalar;
            }
        }
        // As in the other evaluators, 0 is returned only when every argument was null or an array
        // with no items.
        if (!isFirst)
        {
            return result;
        }
        return 0d;
    }
    private object EvaluateTypedOperand(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj() == null)
        {
            throw new RecordException(ErrorCode.const_5, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), cell.Workbook2().aead().jsx(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), cell.Address()));
        }
        if (node.pdj().Count == 0)
        {
            throw new RecordException(ErrorCode.const_5, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), cell.Workbook2().aead().jsx(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), cell.Address()));
        }
        if (node.pdj().Count > 30)
        {
            throw new RecordException(ErrorCode.const_5, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), cell.Workbook2().aead().jsx(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), cell.Address()));
        }
        double result = 0d;
        bool isFirst = true;
        for (int index = 0; index < node.pdj().Count; index++)
        {
            FormulaNode2 argument = (FormulaNode2)node.pdj()[index];
            object value = this.Evaluate(argument, cell);
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            if (value is Array)
            {
                Array rows = (Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    Array row = (Array)rows.GetValue(rowIndex);
                    if (row == null)
                    {
                        continue;
                    }
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object item = row.GetValue(columnIndex);
                        // An ErrorValue2 produced for any array item returns at once, even when
                        // smaller values were already counted.
                        item = CellValueHelpers.ToDoubleValue(item, this.Context2.BookModel().xga());
                        if (item is ErrorValue2)
                        {
                            return item;
                        }
                        double number = (double)item;
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number < result)
                        {
                            result = number;
                        }
                    }
                }
                continue;
            }
            // Converted scalars are compared with the same isFirst seeding, so a single argument
            // always becomes the result, whatever its sign.
            value = CellValueHelpers.ToDoubleValue(value, this.Context2.BookModel().xga());
            if (value is ErrorValue2)
            {
                return value;
            }
            double scalar = (double)value;
            if (isFirst)
            {
                result = scalar;
                isFirst = false;
            }
            else if (scalar < result)
            {
                result = scalar;
            }
        }
        // Falls back to 0 when nothing was counted, so an all-null argument list cannot be told
        // apart from an actual minimum of zero.
        if (!isFirst)
        {
            return result;
        }
        return 0d;
    }
}
