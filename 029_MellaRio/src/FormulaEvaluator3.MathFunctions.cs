/*
 * Implements single-argument spreadsheet math functions, a two-argument arctangent and a builder
 * for cell-address text, as methods on the formula evaluator that each take the function's parse
 * node and the current evaluation context. Each method evaluates its argument nodes through
 * EvaluateOperand and, in most cases, turns the result into a number with ValueConverter.ToNumber,
 * using the workbook's 1904-date setting. Error values from an argument are returned as the result
 * instead of being thrown. A wrong argument count throws FormulaException3 with a message naming
 * the current worksheet and cell. Domain failures come back as ErrorValue3.Num, ErrorValue3.Div0
 * or ErrorValue3.Value.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class FormulaEvaluator3
{
    private object Tan(SpreadsheetNode node, EvaluationContext2 context)
    {
        // Exactly one argument is required; the exception message joins decoded text with the
        // worksheet name and the cell name so the failing cell can be located.
        if (node.Children().Count != 1)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, CellsColor.Decode("", 7) + context.GetCell().GetWorksheet().GetName() + CellsColor.Decode("", 7) + context.GetCellName());
        }

        SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
        object value = ValueConverter.ToNumber(EvaluateOperand(argumentNode, context), Context2.GetWorkbook().IsDate1904());
        // Anything ToNumber did not turn into a double, such as an error value, is returned
        // unchanged as the function result.
        if (value is double)
        {
            return Math.Tan((double)value);
        }

        return value;
    }

    private object Tanh(SpreadsheetNode node, EvaluationContext2 context)
    {
        if (node.Children().Count != 1)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, CellsColor.Decode("", 17) + context.GetCell().GetWorksheet().GetName() + CellsColor.Decode("", 17) + context.GetCellName());
        }

        SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
        object value = ValueConverter.ToNumber(EvaluateOperand(argumentNode, context), Context2.GetWorkbook().IsDate1904());
        if (value is double)
        {
            return Math.Tanh((double)value);
        }

        return value;
    }

    private object Asinh(SpreadsheetNode node, EvaluationContext2 context)
    {
        if (node.Children().Count != 1)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, CellsColor.Decode("", 9) + context.GetCell().GetWorksheet().GetName() + CellsColor.Decode("", 9) + context.GetCellName());
        }

        SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
        object value = ValueConverter.ToNumber(EvaluateOperand(argumentNode, context), Context2.GetWorkbook().IsDate1904());
        // Computes the inverse hyperbolic sine as ln(x + sqrt(x² + 1)); for example, x = 0 gives
        // ln(1) = 0.
        if (value is double)
        {
            double number = (double)value;
            return Math.Log(number + Math.Sqrt(number * number + 1d));
        }

        return value;
    }

    private object Acosh(SpreadsheetNode node, EvaluationContext2 context)
    {
        if (node.Children().Count != 1)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, CellsColor.Decode("", 13) + context.GetCell().GetWorksheet().GetName() + CellsColor.Decode("", 13) + context.GetCellName());
        }

        SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
        object value = ValueConverter.ToNumber(EvaluateOperand(argumentNode, context), Context2.GetWorkbook().IsDate1904());
        if (value is double)
        {
            double number = (double)value;
            // The inverse hyperbolic cosine is defined only for x ≥ 1; x = 1 gives ln(1 + 0) = 0,
            // and anything smaller yields #NUM.
            if (number < 1d)
            {
                return ErrorValue3.Num;
            }

            return Math.Log(number + Math.Sqrt(number * number - 1d));
        }

        return value;
    }

    private object Atanh(SpreadsheetNode node, EvaluationContext2 context)
    {
        if (node.Children().Count != 1)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, CellsColor.Decode("", 1) + context.GetCell().GetWorksheet().GetName() + CellsColor.Decode("", 1) + context.GetCellName());
        }

        SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
        object value = ValueConverter.ToNumber(EvaluateOperand(argumentNode, context), Context2.GetWorkbook().IsDate1904());
        if (value is double)
        {
            double number = (double)value;
            // Only the open interval (-1, 1) is accepted, because at ±1 the ratio below is zero or
            // undefined and the log diverges.
            if (number <= -1d || number >= 1d)
            {
                return ErrorValue3.Num;
            }

            // Computes the inverse hyperbolic tangent as half of ln((1 + x) / (1 - x)); for x =
            // 0.5 this is ln(3) / 2 ≈ 0.549.
            return Math.Log((1d + number) / (1d - number)) / 2d;
        }

        return value;
    }

    private object Atan(SpreadsheetNode node, EvaluationContext2 context)
    {
        if (node.Children().Count != 1)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, CellsColor.Decode("", 9) + context.GetCell().GetWorksheet().GetName() + CellsColor.Decode("", 9) + context.GetCellName());
        }

        SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
        object value = ValueConverter.ToNumber(EvaluateOperand(argumentNode, context), Context2.GetWorkbook().IsDate1904());
        if (value is double)
        {
            double number = (double)value;
            return Math.Atan(number);
        }

        return value;
    }

    private object Atan2(SpreadsheetNode node, EvaluationContext2 context)
    {
        // Unlike the other methods, this one also rejects a null child list before counting, so a
        // missing list raises the count error instead of failing on Count.
        if (node.Children() == null || node.Children().Count != 2)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, CellsColor.Decode("", 19) + context.GetCell().GetWorksheet().GetName() + CellsColor.Decode("", 19) + context.GetCellName());
        }

        SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
        object x = EvaluateOperand(argumentNode, context);
        x = ValueConverter.ToNumber(x, Context2.GetWorkbook().IsDate1904());
        // Each argument is checked for an error right after conversion, so an error in the first
        // argument is returned without evaluating the second.
        if (x is ErrorValue3)
        {
            return x;
        }

        argumentNode = (SpreadsheetNode)node.Children()[1];
        object y = EvaluateOperand(argumentNode, context);
        y = ValueConverter.ToNumber(y, Context2.GetWorkbook().IsDate1904());
        if (y is ErrorValue3)
        {
            return y;
        }

        // The casts assume ToNumber returns either an ErrorValue3 or a double. When both arguments
        // are zero the angle is undefined, so #DIV/0! is returned.
        if ((double)y == 0d && (double)x == 0d)
        {
            return ErrorValue3.Div0;
        }

        // The first argument is the x coordinate and the second is y, while Math.Atan2 takes y
        // first, so the order is swapped here; for example, arguments (1, 1) give π/4.
        return Math.Atan2((double)y, (double)x);
    }

    private object Sqrt(SpreadsheetNode node, EvaluationContext2 context)
    {
        if (node.Children().Count != 1)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, CellsColor.Decode("", 6) + context.GetCell().GetWorksheet().GetName() + CellsColor.Decode("", 6) + context.GetCellName());
        }

        SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
        object value = ValueConverter.ToNumber(EvaluateOperand(argumentNode, context), Context2.GetWorkbook().IsDate1904());
        if (value is double)
        {
            // Negative input has no real square root and yields #NUM rather than the NaN that
            // Math.Sqrt would produce.
            if ((double)value < 0d)
            {
                return ErrorValue3.Num;
            }

            return Math.Sqrt((double)value);
        }

        return value;
    }

    private object Exp(SpreadsheetNode node, EvaluationContext2 context)
    {
        if (node.Children().Count != 1)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, CellsColor.Decode("", 18) + context.GetCell().GetWorksheet().GetName() + CellsColor.Decode("", 18) + context.GetCellName());
        }

        SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateOperand(argumentNode, context);
        value = ValueConverter.ToNumber(value, Context2.GetWorkbook().IsDate1904());
        if (value is ErrorValue3)
        {
            return value;
        }

        double result = Math.Exp((double)value);
        // Large inputs overflow the double range, for example Math.Exp(710) is infinity, and that
        // case is reported as #NUM instead of returning infinity.
        if (double.IsInfinity(result))
        {
            return ErrorValue3.Num;
        }

        return result;
    }

    private object Ln(SpreadsheetNode node, EvaluationContext2 context)
    {
        if (node.Children().Count != 1)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, CellsColor.Decode("", 6) + context.GetCell().GetWorksheet().GetName() + CellsColor.Decode("", 6) + context.GetCellName());
        }

        SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateOperand(argumentNode, context);
        value = ValueConverter.ToNumber(value, Context2.GetWorkbook().IsDate1904());
        if (value is ErrorValue3)
        {
            return value;
        }

        double number = (double)value;
        // Zero and negative numbers have no logarithm; checking here returns #NUM instead of the
        // -infinity or NaN Math.Log would give.
        if (number <= 0d)
        {
            return ErrorValue3.Num;
        }

        return Math.Log(number);
    }

    private object Log10(SpreadsheetNode node, EvaluationContext2 context)
    {
        if (node.Children().Count != 1)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, CellsColor.Decode("", 7) + context.GetCell().GetWorksheet().GetName() + CellsColor.Decode("", 7) + context.GetCellName());
        }

        SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateOperand(argumentNode, context);
        value = ValueConverter.ToNumber(value, Context2.GetWorkbook().IsDate1904());
        if (value is ErrorValue3)
        {
            return value;
        }

        // Same domain rule as the natural log: only values above zero reach Math.Log10.
        if ((double)value <= 0d)
        {
            return ErrorValue3.Num;
        }

        return Math.Log10((double)value);
    }

    private object Sign(SpreadsheetNode node, EvaluationContext2 context)
    {
        if (node.Children().Count != 1)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, CellsColor.Decode("", 11) + context.GetCell().GetWorksheet().GetName() + CellsColor.Decode("", 11) + context.GetCellName());
        }

        SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateOperand(argumentNode, context);
        value = ValueConverter.ToNumber(value, Context2.GetWorkbook().IsDate1904());
        if (value is ErrorValue3)
        {
            return value;
        }

        double number = (double)value;
        // Returns -1, 1 or 0 as doubles, so zero and negative zero both map to 0.
        if (number < 0d)
        {
            return -1d;
        }

        if (number > 0d)
        {
            return 1d;
        }

        return 0d;
    }

    private object Abs(SpreadsheetNode node, EvaluationContext2 context)
    {
        // No argument-count check is made here, and the operand is not passed through ToNumber, so
        // each value type is handled by the branches below.
        SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
        object value = EvaluateOperand(argumentNode, context);
        // An empty operand counts as zero.
        if (value == null)
        {
            return 0d;
        }

        if (value is ErrorValue3)
        {
            return value;
        }

        // Array operands are handed to ArrayOperations.AbsoluteJagged, which takes the whole array
        // value rather than a single number.
        if (value is Array)
        {
            return ArrayOperations.AbsoluteJagged(Context2, value);
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            // Booleans become 1 or 0 directly; their absolute value is the same number.
            return (bool)value ? 1d : 0d;
        }

        switch (typeCode)
        {
            case TypeCode.Double:
                return Math.Abs((double)value);
            case TypeCode.DateTime:
                // Dates are turned into serial numbers under the workbook's date system before
                // taking the absolute value.
                return Math.Abs(DateConverter.ToSerialDate((DateTime)value, Context2.GetWorkbook().IsDate1904()));
            default:
                // Any other type, such as text, yields #VALUE.
                return ErrorValue3.Value;
        }
    }

    /// <summary>
    /// Builds address text from a 1-based row and column, an optional reference-type code, an
    /// unused style argument and an optional sheet name. Numbers are truncated, so a row of 2.9
    /// becomes 2.
    /// </summary>
    private object FormatText(SpreadsheetNode node, EvaluationContext2 context)
    {
        SpreadsheetNode rowNode = (SpreadsheetNode)node.Children()[0];
        object rowValue = EvaluateOperand(rowNode, context);
        rowValue = ValueConverter.ToNumber(rowValue, Context2.GetWorkbook().IsDate1904());
        if (rowValue is ErrorValue3)
        {
            return rowValue;
        }

        int row = (int)NumberConverter.ToDouble(rowValue);
        // Rows and columns below 1 are rejected with #VALUE, both before the conversion to
        // zero-based indexes.
        if (row < 1)
        {
            return ErrorValue3.Value;
        }

        SpreadsheetNode columnNode = (SpreadsheetNode)node.Children()[1];
        object columnValue = EvaluateOperand(columnNode, context);
        columnValue = ValueConverter.ToNumber(columnValue, Context2.GetWorkbook().IsDate1904());
        if (columnValue is ErrorValue3)
        {
            return columnValue;
        }

        int column = (int)NumberConverter.ToDouble(columnValue);
        if (column < 1)
        {
            return ErrorValue3.Value;
        }

        // DateConverter.GetCellAddress takes zero-based indexes; for example, row 3 and column 2
        // are passed as 2 and 1.
        row--;
        column--;
        // With no third argument, both the row and the column part get the marker text.
        bool absoluteRow = true;
        bool absoluteColumn = true;

        if (node.Children().Count > 2)
        {
            SpreadsheetNode typeNode = (SpreadsheetNode)node.Children()[2];
            object typeValue = EvaluateOperand(typeNode, context);
            // An empty operand whose node payload starts with 22 is treated as reference type 1;
            // other operands go through normal numeric conversion.
            if (typeValue == null && typeNode.Payload()[0] == 22)
            {
                typeValue = 1d;
            }
            else
            {
                typeValue = ValueConverter.ToNumber(typeValue, Context2.GetWorkbook().IsDate1904());
            }

            if (typeValue is ErrorValue3)
            {
                return typeValue;
            }

            // A null type value leaves both flags at their default.
            if (typeValue != null)
            {
                int referenceType = (int)NumberConverter.ToDouble(typeValue);
                // Codes 5 to 8 behave the same as 1 to 4. Code 1 marks both parts, 2 leaves the
                // column unmarked, 3 leaves the row unmarked, 4 marks neither, and any other code
                // yields #VALUE.
                switch (referenceType)
                {
                    case 1:
                    case 5:
                        break;
                    case 2:
                    case 6:
                        absoluteColumn = false;
                        break;
                    case 3:
                    case 7:
                        absoluteRow = false;
                        break;
                    case 4:
                    case 8:
                        absoluteRow = absoluteColumn = false;
                        break;
                    default:
                        return ErrorValue3.Value;
                }
            }
        }

        if (node.Children().Count > 3)
        {
            SpreadsheetNode styleNode = (SpreadsheetNode)node.Children()[3];
            // The fourth argument is evaluated, but its result is discarded and has no effect on
            // the address.
            EvaluateOperand(styleNode, context);
        }

        string sheetName = null;
        if (node.Children().Count > 4)
        {
            object sheetValue = EvaluateOperand((SpreadsheetNode)node.Children()[4], context);
            // An empty sheet argument leaves the address without a sheet prefix; otherwise it is
            // converted to text and any conversion error is returned.
            if (sheetValue != null)
            {
                sheetValue = ValueConverter.ToText(sheetValue);
                if (sheetValue is ErrorValue3)
                {
                    return sheetValue;
                }

                sheetName = (string)sheetValue;
                // Names that NameValidator says need quoting are wrapped with the same decoded
                // text on both sides.
                if (sheetName != null && NameValidator.NeedsQuotes(sheetName))
                {
                    sheetName = CellsColor.Decode("", 19) + sheetName + CellsColor.Decode("", 19);
                }
            }
        }

        string address = DateConverter.GetCellAddress(row, column);
        if (absoluteRow)
        {
            // Finds the first decimal digit, taken to be where the row part begins, and inserts
            // the marker before it. Only the first digit is used, so exactly one marker is added.
            for (int index = 0; index < address.Length; index++)
            {
                if (address[index] >= '0' && address[index] <= '9')
                {
                    address = address.Insert(index, CellsColor.Decode("", 19));
                    break;
                }
            }
        }

        if (absoluteColumn)
        {
            // The column marker goes at index 0. The row scan above runs first, on the address
            // before this insertion.
            address = address.Insert(0, CellsColor.Decode("", 19));
        }

        if (sheetName != null)
        {
            // The sheet name, with its quoting, is joined to the address through a decoded
            // separator.
            address = sheetName + CellsColor.Decode("", 19) + address;
        }

        return address;
    }
}
