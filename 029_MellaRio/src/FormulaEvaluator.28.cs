/*
 * Implements one-argument math worksheet functions (tangent, hyperbolic and inverse functions,
 * square root, exponent, logarithms, sign, absolute value) and the two-argument arc tangent, plus
 * the address builder, as part of the formula evaluator. Each function reads its arguments from
 * node.pdj() and evaluates them with Evaluate against the calling cell. Most then pass the result
 * through CellValueHelpers.FormatCellText with Context.BookModel().xga() before doing any
 * arithmetic. A wrong argument count throws RecordException with ErrorCode.spr1959 and the cell's
 * address, while domain problems come back as ErrorValue2 values instead of exceptions.
 */
using System;

internal partial class FormulaEvaluator
{
    private object ComputeTan(FormulaNode2 node, Cell3 cell)
    {
        // The arity check runs before any evaluation, so a malformed call fails before its
        // argument is evaluated. The message joins the workbook's aead().jsx() text and the cell
        // address.
        if (node.pdj().Count != 1)
        {
            throw new RecordException(ErrorCode.spr1959, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.Workbook2().aead().jsx() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context.BookModel().xga());
        // Any non-double result, including an ErrorValue2 from the argument, is returned unchanged
        // instead of being converted.
        if (!(value is double))
        {
            return value;
        }
        return Math.Tan((double)value);
    }

    private object ComputeTanh(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj().Count != 1)
        {
            throw new RecordException(ErrorCode.spr1959, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + cell.Workbook2().aead().jsx() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context.BookModel().xga());
        // As in ComputeTan, only doubles reach the math call and everything else is passed
        // through.
        if (!(value is double))
        {
            return value;
        }
        return Math.Tanh((double)value);
    }

    private object ComputeAsinh(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj().Count != 1)
        {
            throw new RecordException(ErrorCode.spr1959, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Workbook2().aead().jsx() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context.BookModel().xga());
        if (!(value is double))
        {
            return value;
        }
        // This is asinh(x) = ln(x + sqrt(x² + 1)), defined for every real x; for example x = 0
        // gives ln(1) = 0.
        double number = (double)value;
        return Math.Log(number + Math.Sqrt(number * number + 1.0));
    }

    private object ComputeAcosh(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj().Count != 1)
        {
            throw new RecordException(ErrorCode.spr1959, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.Workbook2().aead().jsx() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context.BookModel().xga());
        if (!(value is double))
        {
            return value;
        }
        double number = (double)value;
        // acosh is only defined from 1 upward, so smaller inputs give a Number error; x = 1 gives
        // ln(1 + 0) = 0.
        if (number < 1.0)
        {
            return ErrorValue2.Number;
        }
        return Math.Log(number + Math.Sqrt(number * number - 1.0));
    }

    private object ComputeAtanh(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj().Count != 1)
        {
            throw new RecordException(ErrorCode.spr1959, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + cell.Workbook2().aead().jsx() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context.BookModel().xga());
        if (!(value is double))
        {
            return value;
        }
        double number = (double)value;
        // atanh needs the open interval (-1, 1); at exactly ±1 the log argument would become 0 or
        // infinite, so the bounds themselves are rejected too.
        if (number <= -1.0 || number >= 1.0)
        {
            return ErrorValue2.Number;
        }
        // Uses atanh(x) = ½·ln((1+x)/(1-x)); for x = 0.5 this is ln(3)/2 ≈ 0.5493.
        return Math.Log((1.0 + number) / (1.0 - number)) / 2.0;
    }

    private object ComputeAtan(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj().Count != 1)
        {
            throw new RecordException(ErrorCode.spr1959, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + cell.Workbook2().aead().jsx() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context.BookModel().xga());
        if (!(value is double))
        {
            return value;
        }
        double number = (double)value;
        return Math.Atan(number);
    }

    private object ComputeAtan2(FormulaNode2 node, Cell3 cell)
    {
        // Unlike the one-argument functions, this check also treats a null argument list as a
        // wrong argument count.
        if (node.pdj() == null || node.pdj().Count != 2)
        {
            throw new RecordException(ErrorCode.spr1959, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.Workbook2().aead().jsx() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        // The first argument is the x coordinate and the second the y coordinate, the reverse of
        // the Math.Atan2 parameter order used below.
        object xValue = Evaluate(argument, cell);
        xValue = CellValueHelpers.FormatCellText(xValue, Context.BookModel().xga());
        // Only error values are passed through here; any other result is cast straight to double
        // afterwards.
        if (xValue is ErrorValue2)
        {
            return xValue;
        }
        argument = (FormulaNode2)node.pdj()[1];
        object yValue = Evaluate(argument, cell);
        yValue = CellValueHelpers.FormatCellText(yValue, Context.BookModel().xga());
        if (yValue is ErrorValue2)
        {
            return yValue;
        }
        // The angle of the origin is undefined, so x = 0 and y = 0 together give a
        // division-by-zero error instead of the 0 that Math.Atan2 would return.
        if ((double)yValue == 0.0 && (double)xValue == 0.0)
        {
            return ErrorValue2.DivisionByZero;
        }
        // Arguments are swapped into Math.Atan2(y, x); for x = 1, y = 1 the result is π/4 ≈ 0.785.
        return Math.Atan2((double)yValue, (double)xValue);
    }

    private object ComputeSqrt(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj().Count != 1)
        {
            throw new RecordException(ErrorCode.spr1959, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + cell.Workbook2().aead().jsx() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context.BookModel().xga());
        if (!(value is double))
        {
            return value;
        }
        // A negative input gives a Number error instead of the NaN that Math.Sqrt would produce.
        if ((double)value < 0.0)
        {
            return ErrorValue2.Number;
        }
        return Math.Sqrt((double)value);
    }

    private object ComputeExp(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj().Count != 1)
        {
            throw new RecordException(ErrorCode.spr1959, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + cell.Workbook2().aead().jsx() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = Evaluate(argument, cell);
        value = CellValueHelpers.FormatCellText(value, Context.BookModel().xga());
        // Only error values are passed through; the remaining value is cast to double directly.
        if (value is ErrorValue2)
        {
            return value;
        }
        double result = Math.Exp((double)value);
        // Math.Exp overflows to infinity for large inputs (for example 1000), and that overflow is
        // reported as a Number error.
        if (double.IsInfinity(result))
        {
            return ErrorValue2.Number;
        }
        return result;
    }

    private object ComputeLog(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj().Count != 1)
        {
            throw new RecordException(ErrorCode.spr1959, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.Workbook2().aead().jsx() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = Evaluate(argument, cell);
        value = CellValueHelpers.FormatCellText(value, Context.BookModel().xga());
        if (value is ErrorValue2)
        {
            return value;
        }
        double number = (double)value;
        // Zero and negative inputs give a Number error instead of the negative infinity or NaN
        // from Math.Log.
        if (number <= 0.0)
        {
            return ErrorValue2.Number;
        }
        return Math.Log(number);
    }

    private object ComputeLog10(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj().Count != 1)
        {
            throw new RecordException(ErrorCode.spr1959, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.Workbook2().aead().jsx() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = Evaluate(argument, cell);
        value = CellValueHelpers.FormatCellText(value, Context.BookModel().xga());
        if (value is ErrorValue2)
        {
            return value;
        }
        // Same domain rule as ComputeLog: only strictly positive values reach Math.Log10.
        if ((double)value <= 0.0)
        {
            return ErrorValue2.Number;
        }
        return Math.Log10((double)value);
    }

    private object ComputeSign(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj().Count != 1)
        {
            throw new RecordException(ErrorCode.spr1959, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + cell.Workbook2().aead().jsx() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = Evaluate(argument, cell);
        value = CellValueHelpers.FormatCellText(value, Context.BookModel().xga());
        if (value is ErrorValue2)
        {
            return value;
        }
        double number = (double)value;
        // The result is always one of the doubles -1, 0 or 1. A NaN fails both comparisons and
        // therefore yields 0.
        if (number < 0.0)
        {
            return -1.0;
        }
        if (number > 0.0)
        {
            return 1.0;
        }
        return 0.0;
    }

    /// <summary>
    /// This function has no arity check and does not call FormatCellText, so a text result reaches
    /// the default branch and becomes a Value error.
    /// </summary>
    private object ComputeAbs(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = Evaluate(argument, cell);
        // A null result, such as from an empty argument, counts as 0.
        if (value == null)
        {
            return 0.0;
        }
        if (value is ErrorValue2)
        {
            return value;
        }
        // Array arguments are handed whole to JaggedArrayZalnenor.AbsoluteMatrix, which produces
        // the element-wise result.
        if (value is Array)
        {
            return JaggedArrayZalnenor.AbsoluteMatrix(Context, value);
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        // Booleans count as 1 for true and 0 for false; both are already non-negative, so no Abs
        // call is needed.
        if (typeCode == TypeCode.Boolean)
        {
            return (bool)value ? 1.0 : 0.0;
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                return Math.Abs((double)value);
            case TypeCode.DateTime:
                // A DateTime is first turned into a number by DateConverter.asia using the
                // workbook's xga() setting, then made non-negative.
                return Math.Abs(DateConverter.asia((DateTime)value, Context.BookModel().xga()));
            default:
                return ErrorValue2.Value;
        }
    }

    /// <summary>
    /// Builds a cell reference string from a 1-based row and column, an optional reference kind, an
    /// ignored fourth argument and an optional sheet name.
    /// </summary>
    private object ComputeAddress(FormulaNode2 node, Cell3 cell)
    {
        // This token value in the first byte of kindNode.pdh() marks a third argument that was
        // left out, as opposed to one that evaluated to an empty value.
        const byte MissingArgumentToken = 22;
        int row = 0;
        int column = 0;
        FormulaNode2 rowNode = (FormulaNode2)node.pdj()[0];
        object rowValue = Evaluate(rowNode, cell);
        rowValue = CellValueHelpers.FormatCellText(rowValue, Context.BookModel().xga());
        if (rowValue is ErrorValue2)
        {
            return rowValue;
        }
        // Casting to int truncates toward zero, so 2.9 becomes row 2 and 0.5 becomes 0, which then
        // fails the row < 1 check.
        row = (int)ValueConverter2.ToDouble(rowValue);
        if (row < 1)
        {
            return ErrorValue2.Value;
        }
        FormulaNode2 columnNode = (FormulaNode2)node.pdj()[1];
        object columnValue = Evaluate(columnNode, cell);
        columnValue = CellValueHelpers.FormatCellText(columnValue, Context.BookModel().xga());
        if (columnValue is ErrorValue2)
        {
            return columnValue;
        }
        column = (int)ValueConverter2.ToDouble(columnValue);
        if (column < 1)
        {
            return ErrorValue2.Value;
        }
        // Row and column become zero-based here because DateConverter.asia(row, column) below
        // takes zero-based indexes; row 3, column 2 is passed as 2 and 1.
        row--;
        column--;
        // Both parts stay absolute unless the kind argument says otherwise.
        bool absoluteRow = true;
        bool absoluteColumn = true;
        if (node.pdj().Count > 2)
        {
            FormulaNode2 kindNode = (FormulaNode2)node.pdj()[2];
            object kindValue = Evaluate(kindNode, cell);
            // A left-out kind argument is treated as kind 1, so both parts stay absolute.
            if (kindValue == null && kindNode.pdh()[0] == MissingArgumentToken)
            {
                kindValue = 1.0;
            }
            else
            {
                kindValue = CellValueHelpers.FormatCellText(kindValue, Context.BookModel().xga());
            }
            if (kindValue is ErrorValue2)
            {
                return kindValue;
            }
            // A kind that evaluates to null without the missing-argument token skips the switch
            // and also keeps both parts absolute.
            if (kindValue != null)
            {
                // Kinds 5 to 8 behave exactly like 1 to 4: 1 keeps both absolute, 2 makes the
                // column relative, 3 makes the row relative, 4 makes both relative. Any other
                // number gives a Value error.
                switch ((int)ValueConverter2.ToDouble(kindValue))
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
                        return ErrorValue2.Value;
                }
            }
        }
        if (node.pdj().Count > 3)
        {
            FormulaNode2 styleNode = (FormulaNode2)node.pdj()[3];
            // The fourth argument is evaluated, but its result is discarded and does not change
            // the output.
            Evaluate(styleNode, cell);
        }
        string sheetName = null;
        if (node.pdj().Count > 4)
        {
            object sheetValue = Evaluate((FormulaNode2)node.pdj()[4], cell);
            if (sheetValue != null)
            {
                // The sheet value goes through CellValueHelpers.ToStringFromArray, and any error
                // it returns is passed back as the result.
                sheetValue = CellValueHelpers.ToStringFromArray(sheetValue);
                if (sheetValue is ErrorValue2)
                {
                    return sheetValue;
                }
                sheetName = (string)sheetValue;
                // When TextHelper.ayju accepts the name, the name is wrapped on both sides with
                // the same string used as the marker below.
                if (sheetName != null && TextHelper.ayju(sheetName))
                {
                    sheetName = global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + sheetName + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                }
            }
        }
        string address = DateConverter.asia(row, column);
        if (absoluteRow)
        {
            // The row marker goes in front of the first digit, which is where the row part of the
            // reference begins.
            for (int index = 0; index < address.Length; index++)
            {
                if (address[index] >= '0' && address[index] <= '9')
                {
                    address = address.Insert(index, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    break;
                }
            }
        }
        if (absoluteColumn)
        {
            // The column marker is inserted at position 0 only after the row marker has been
            // placed.
            address = address.Insert(0, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }
        if (sheetName == null)
        {
            return address;
        }
        // With a sheet name present, the result is the name, then a separator string, then the
        // address.
        return sheetName + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + address;
    }
}
