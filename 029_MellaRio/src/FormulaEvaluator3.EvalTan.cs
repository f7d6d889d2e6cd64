/*
 * Evaluates spreadsheet math functions (tangent, hyperbolic and inverse trigonometric forms,
 * square root, exponent, logarithms, sign, absolute value) and builds a cell-address string from
 * row and column numbers. Most methods follow one path. They check the child count of the function
 * node and throw CriteriaException with InvalidArgumentCount on a mismatch, evaluate each argument
 * with EvaluateToken against the calling cell, and pass the result through
 * FormulaHelper.ParseNumericText with a document-level value. Non-numeric or error results are
 * handed back unchanged, and inputs outside a function's domain become ErrorValue2 results instead
 * of NaN or infinity.
 */
using System;


internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Needs exactly one child node. Math.Tan works in radians, so an argument of about 0.785398
    /// (π/4) yields about 1.
    /// </summary>
    private object EvalTan(DocumentNode node, Cell cell)
    {
        if (node.Children().Count != 1)
        {
            // The exception message is built from two copies of one decoded string, a value taken
            // from the cell's context and the cell's address. The same pattern repeats in each
            // count check below.
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uD54D\u0125\u044D\u057A\u0743\u0625\uC56A\uFCAB\uB2BC", 1) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uD54D\u0125\u044D\u057A\u0743\u0625\uC56A\uFCAB\uB2BC", 1) + cell.Address());
        }
        DocumentNode argument = (DocumentNode)node.Children()[0];
        // ParseNumericText may still return something other than a double, such as an error value,
        // so the result is kept as object.
        object value = FormulaHelper.ParseNumericText(EvaluateToken(argument, cell), this.Context.Document().xip());
        // Any non-double result is returned as is rather than cast. An error in the argument
        // therefore propagates to the caller unchanged.
        if (!(value is double))
        {
            return value;
        }
        return Math.Tan((double)value);
    }

    /// <summary>
    /// Math.Tanh is defined for every double and its result lies in (-1, 1), so no domain check is
    /// needed.
    /// </summary>
    private object EvalTanh(DocumentNode node, Cell cell)
    {
        if (node.Children().Count != 1)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("_\u2699\u6EF8\u0DAC\u5EFE\uD726\u643C\uC210\uF067\u848C\u3236\u6BFC", 14) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("_\u2699\u6EF8\u0DAC\u5EFE\uD726\u643C\uC210\uF067\u848C\u3236\u6BFC", 14) + cell.Address());
        }
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = FormulaHelper.ParseNumericText(EvaluateToken(argument, cell), this.Context.Document().xip());
        if (!(value is double))
        {
            return value;
        }
        return Math.Tanh((double)value);
    }

    /// <summary>
    /// Computes the inverse hyperbolic sine as ln(x + √(x² + 1)). For example, x = 0 gives ln(0 +
    /// 1) = 0, and any real x is accepted.
    /// </summary>
    private object EvalAsinh(DocumentNode node, Cell cell)
    {
        if (node.Children().Count != 1)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\nইD϶藺㡄맶Ǽ\uEB59\uD9EF\uB506ᢵ‷뢶Ÿ", 0) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\nইD϶藺㡄맶Ǽ\uEB59\uD9EF\uB506ᢵ‷뢶Ÿ", 0) + cell.Address());
        }
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = FormulaHelper.ParseNumericText(EvaluateToken(argument, cell), this.Context.Document().xip());
        if (!(value is double))
        {
            return value;
        }
        double number = (double)value;
        return Math.Log(number + Math.Sqrt(number * number + 1.0));
    }

    /// <summary>
    /// Computes the inverse hyperbolic cosine as ln(x + √(x² − 1)). For x = 1 this gives ln(1 + 0)
    /// = 0.
    /// </summary>
    private object EvalAcosh(DocumentNode node, Cell cell)
    {
        if (node.Children().Count != 1)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u06D3ߌ\uFD64㞴\uABB9⥆듸\uEF97큋\uAA48諸", 17) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u06D3ߌ\uFD64㞴\uABB9⥆듸\uEF97큋\uAA48諸", 17) + cell.Address());
        }
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = FormulaHelper.ParseNumericText(EvaluateToken(argument, cell), this.Context.Document().xip());
        if (!(value is double))
        {
            return value;
        }
        double number = (double)value;
        // For x below 1, x² − 1 is negative and Math.Sqrt would return NaN, so those inputs map to
        // the Number error.
        if (number < 1.0)
        {
            return ErrorValue2.Number;
        }
        return Math.Log(number + Math.Sqrt(number * number - 1.0));
    }

    /// <summary>
    /// Computes the inverse hyperbolic tangent as ln((1 + x) / (1 − x)) / 2. For x = 0.5 that is
    /// ln(1.5 / 0.5) / 2 = ln 3 / 2 ≈ 0.5493.
    /// </summary>
    private object EvalAtanh(DocumentNode node, Cell cell)
    {
        if (node.Children().Count != 1)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("侟Ӌʄ\u1FD87\uD890흝漞䃭\u3508䁎洐", 8) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("侟Ӌʄ\u1FD87\uD890흝漞䃭\u3508䁎洐", 8) + cell.Address());
        }
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = FormulaHelper.ParseNumericText(EvaluateToken(argument, cell), this.Context.Document().xip());
        if (!(value is double))
        {
            return value;
        }
        double number = (double)value;
        // At x = 1 the divisor is zero, and at x = −1 the numerator is zero, so the open interval
        // (−1, 1) is enforced and both ends give the Number error.
        if (number <= -1.0 || number >= 1.0)
        {
            return ErrorValue2.Number;
        }
        return Math.Log((1.0 + number) / (1.0 - number)) / 2.0;
    }

    /// <summary>
    /// Math.Atan returns radians in the range (−π/2, π/2) for any finite input.
    /// </summary>
    private object EvalAtan(DocumentNode node, Cell cell)
    {
        if (node.Children().Count != 1)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("位噙蜱仭䡫䆟慏Ķ䙡\uD447\uEC2A㉾跌Ͻϩ↔栍쓉䳖羫\uD5A6", 1) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("位噙蜱仭䡫䆟慏Ķ䙡\uD447\uEC2A㉾跌Ͻϩ↔栍쓉䳖羫\uD5A6", 1) + cell.Address());
        }
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = FormulaHelper.ParseNumericText(EvaluateToken(argument, cell), this.Context.Document().xip());
        if (!(value is double))
        {
            return value;
        }
        return Math.Atan((double)value);
    }

    /// <summary>
    /// The first child is the x coordinate and the second is y, and they are passed to Math.Atan2
    /// in (y, x) order. With x = 1 and y = 1 the result is π/4 ≈ 0.7854.
    /// </summary>
    private object EvalAtan2(DocumentNode node, Cell cell)
    {
        if (node.Children() == null || node.Children().Count != 2)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uF75E㐵Ɏ摽暖鲍ㄔ㊎쥁㽎ⓛᱚ馯", 10) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uF75E㐵Ɏ摽暖鲍ㄔ㊎쥁㽎ⓛᱚ馯", 10) + cell.Address());
        }
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object x = EvaluateToken(argument, cell);
        x = FormulaHelper.ParseNumericText(x, this.Context.Document().xip());
        // Only ErrorValue2 results return early here. Because x is checked before the second child
        // is evaluated, an error in the first argument is returned without evaluating y.
        if (x is ErrorValue2)
        {
            return x;
        }
        argument = (DocumentNode)node.Children()[1];
        object y = EvaluateToken(argument, cell);
        y = FormulaHelper.ParseNumericText(y, this.Context.Document().xip());
        if (y is ErrorValue2)
        {
            return y;
        }
        // Math.Atan2(0, 0) returns 0, so the origin is singled out and reported as DivisionByZero
        // instead.
        if ((double)y == 0.0 && (double)x == 0.0)
        {
            return ErrorValue2.DivisionByZero;
        }
        return Math.Atan2((double)y, (double)x);
    }

    /// <summary>
    /// A non-negative input yields its square root, so 9 gives 3.
    /// </summary>
    private object EvalSqrt(DocumentNode node, Cell cell)
    {
        if (node.Children().Count != 1)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("庬卨亖堙勚亡қވ於廦􃯀Ԫ抔", 4) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("庬卨亖堙勚亡қވ於廦􃯀Ԫ抔", 4) + cell.Address());
        }
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = FormulaHelper.ParseNumericText(EvaluateToken(argument, cell), this.Context.Document().xip());
        if (!(value is double))
        {
            return value;
        }
        // A negative input would make Math.Sqrt return NaN, so it is turned into the Number error.
        if ((double)value < 0.0)
        {
            return ErrorValue2.Number;
        }
        return Math.Sqrt((double)value);
    }

    /// <summary>
    /// Raises e to the argument, so 1 gives about 2.71828.
    /// </summary>
    private object EvalExp(DocumentNode node, Cell cell)
    {
        if (node.Children().Count != 1)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("芧䊛偃晨㖭缰䚘ǥ\uC342䰒′崝", 11) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("芧䊛偃晨㖭缰䚘ǥ\uC342䰒′崝", 11) + cell.Address());
        }
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        value = FormulaHelper.ParseNumericText(value, this.Context.Document().xip());
        if (value is ErrorValue2)
        {
            return value;
        }
        double result = Math.Exp((double)value);
        // Inputs above roughly 709.78 overflow a double to positive infinity, and that result is
        // reported as the Number error.
        if (double.IsInfinity(result))
        {
            return ErrorValue2.Number;
        }
        return result;
    }

    /// <summary>
    /// Natural logarithm through Math.Log, so e gives 1.
    /// </summary>
    private object EvalLn(DocumentNode node, Cell cell)
    {
        if (node.Children().Count != 1)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ⳤ\uD979䡧쉣⚜ⷜ躳傐巉㗹\uF2A7孮", 7) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ⳤ\uD979䡧쉣⚜ⷜ躳傐巉㗹\uF2A7孮", 7) + cell.Address());
        }
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        value = FormulaHelper.ParseNumericText(value, this.Context.Document().xip());
        if (value is ErrorValue2)
        {
            return value;
        }
        double number = (double)value;
        // Math.Log returns negative infinity for 0 and NaN for negatives, so both cases become the
        // Number error.
        if (number <= 0.0)
        {
            return ErrorValue2.Number;
        }
        return Math.Log(number);
    }

    /// <summary>
    /// Base-10 logarithm, so 1000 gives 3. Zero and negative inputs are rejected in the same way as
    /// in EvalLn.
    /// </summary>
    private object EvalLog10(DocumentNode node, Cell cell)
    {
        if (node.Children().Count != 1)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("▊囟萮⼋ᝦ뢰𤽥<㹂峆谈", 18) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("▊囟萮⼋ᝦ뢰𤽥<㹂峆谈", 18) + cell.Address());
        }
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        value = FormulaHelper.ParseNumericText(value, this.Context.Document().xip());
        if (value is ErrorValue2)
        {
            return value;
        }
        if ((double)value <= 0.0)
        {
            return ErrorValue2.Number;
        }
        return Math.Log10((double)value);
    }

    /// <summary>
    /// Returns −1.0, 1.0 or 0.0 as doubles.
    /// </summary>
    private object EvalSign(DocumentNode node, Cell cell)
    {
        if (node.Children().Count != 1)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\U0002849A㌶咑悺䞻晌㔼᩟퀰ꇳ\uE1CE痮", 14) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\U0002849A㌶咑悺䞻晌㔼᩟퀰ꇳ\uE1CE痮", 14) + cell.Address());
        }
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        value = FormulaHelper.ParseNumericText(value, this.Context.Document().xip());
        if (value is ErrorValue2)
        {
            return value;
        }
        double number = (double)value;
        if (number < 0.0)
        {
            return -1.0;
        }
        if (number > 0.0)
        {
            return 1.0;
        }
        // Zero reaches this line, and so does NaN, because both comparisons above are false for
        // it.
        return 0.0;
    }

    /// <summary>
    /// Reads only the first child and does not call ParseNumericText. The outcome depends on the
    /// raw evaluated type: null gives 0, errors pass through, and arrays go element-wise to
    /// JaggedArrayMath.AbsoluteValues. Booleans give 1 or 0, doubles and DateTime values give their
    /// absolute value, and any other type, text included, gives the Value error.
    /// </summary>
    private object EvalAbs(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        if (value == null)
        {
            return 0.0;
        }
        if (value is ErrorValue2)
        {
            return value;
        }
        if (value is Array)
        {
            return JaggedArrayMath.AbsoluteValues(this.Context, value);
        }
        // The Boolean case is tested before the switch, so true becomes 1.0 and false becomes 0.0
        // without calling Math.Abs.
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return (bool)value ? 1.0 : 0.0;
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                return Math.Abs((double)value);
            case TypeCode.DateTime:
                // A DateTime is first turned into a serial number with
                // FormatDetector.ToSerialDate, using the same document value, and then made
                // absolute.
                return Math.Abs(FormatDetector.ToSerialDate((DateTime)value, this.Context.Document().xip()));
            default:
                return ErrorValue2.Value;
        }
    }

    /// <summary>
    /// Builds a cell-address string from a 1-based row (first child) and column (second child). An
    /// optional third child sets the mode, 1 to 8, which decides whether row and column get
    /// absolute markers. An optional fifth child gives a sheet name to prefix.
    /// </summary>
    private object EvalFormatText(DocumentNode node, Cell cell)
    {
        bool absoluteRow;
        bool absoluteColumn;
        string sheetName = null;

        DocumentNode argument = (DocumentNode)node.Children()[0];
        object rowValue = EvaluateToken(argument, cell);
        rowValue = FormulaHelper.ParseNumericText(rowValue, this.Context.Document().xip());
        if (rowValue is ErrorValue2)
        {
            return rowValue;
        }
        // The int cast truncates toward zero, so a row of 2.9 becomes 2, while 0 or anything that
        // truncates below 1 gives the Value error.
        int row = (int)ValueConverter.ToDouble(rowValue);
        if (row < 1)
        {
            return ErrorValue2.Value;
        }

        argument = (DocumentNode)node.Children()[1];
        object columnValue = EvaluateToken(argument, cell);
        columnValue = FormulaHelper.ParseNumericText(columnValue, this.Context.Document().xip());
        if (columnValue is ErrorValue2)
        {
            return columnValue;
        }
        int column = (int)ValueConverter.ToDouble(columnValue);
        if (column < 1)
        {
            return ErrorValue2.Value;
        }

        // FormatCellAddress takes zero-based indices, so both numbers are shifted down by one
        // after validation.
        row--;
        column--;
        // With no mode argument, both parts are absolute, matching mode 1.
        absoluteRow = true;
        absoluteColumn = true;

        if (node.Children().Count > 2)
        {
            DocumentNode modeNode = (DocumentNode)node.Children()[2];
            object mode = EvaluateToken(modeNode, cell);
            // A mode child that evaluates to null and whose payload starts with byte 22 is treated
            // as mode 1. Other values go through numeric parsing.
            if (mode == null && modeNode.Payload()[0] == 22)
            {
                mode = 1.0;
            }
            else
            {
                mode = FormulaHelper.ParseNumericText(mode, this.Context.Document().xip());
            }
            if (mode is ErrorValue2)
            {
                return mode;
            }
            // A mode that is still null after parsing keeps both defaults.
            if (mode != null)
            {
                // Modes 5 to 8 set the same flags as 1 to 4. Modes 2 and 6 make only the column
                // relative, 3 and 7 only the row, and 4 and 8 both. Any other integer returns the
                // Value error.
                switch ((int)ValueConverter.ToDouble(mode))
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
                        absoluteRow = false;
                        absoluteColumn = false;
                        break;
                    default:
                        return ErrorValue2.Value;
                }
            }
        }

        if (node.Children().Count > 3)
        {
            EvaluateToken((DocumentNode)node.Children()[3], cell);
        }

        if (node.Children().Count > 4)
        {
            object sheet = EvaluateToken((DocumentNode)node.Children()[4], cell);
            if (sheet != null)
            {
                // The sheet argument is converted to text, and an error from that conversion is
                // returned before the name is used.
                sheet = FormulaHelper.ToStringValue(sheet);
                if (sheet is ErrorValue2)
                {
                    return sheet;
                }
                sheetName = (string)sheet;
                // Only a name accepted by SpreadsheetUtilities.IsValidNamedRange is wrapped on
                // both sides with the same string from RecordTableEnumerator.b.
                if (sheetName != null && SpreadsheetUtilities.IsValidNamedRange(sheetName))
                {
                    sheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
                }
            }
        }

        // Produces the plain address for the zero-based row and column. The markers below are then
        // inserted into this string.
        string address = FormatDetector.FormatCellAddress(row, column);
        if (absoluteRow)
        {
            // The row marker goes just before the first digit character found, and the loop stops
            // after that single insertion.
            for (int index = 0; index < address.Length; index++)
            {
                if (address[index] >= '0' && address[index] <= '9')
                {
                    address = address.Insert(index, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                    break;
                }
            }
        }
        if (absoluteColumn)
        {
            // The column marker is inserted at index 0, after the row marker has already been
            // placed.
            address = address.Insert(0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
        if (sheetName != null)
        {
            // The sheet name and a separator string are placed in front of the finished address
            // only when a fifth argument supplied one.
            address = sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + address;
        }
        return address;
    }
}
