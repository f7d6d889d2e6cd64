/*
 * Evaluates arithmetic formula nodes for a cell: an addition-or-negation node, a product, a
 * two-operand node passed to a divide helper, a time built from three parts, and a decimal
 * truncation. The binary methods resolve each child by its node kind through
 * EvaluateReferenceNode, EvaluateOperand or EvaluateValueNode, and treat any other kind as a null
 * value. EvaluateTime and EvaluateRound call Evaluate on each argument instead. Most operands are
 * coerced with CellValueHelpers.FormatCellText, using the workbook's IsDate1904 flag from
 * Context2. An ErrorValue2 met along the way is returned instead of a number, and array operands
 * go to JaggedArrayZalnenor helpers or are negated element by element.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Handles two node shapes, chosen by the first token. When that token equals 4, the two
    /// children are evaluated and passed to NumericZalnenor.Add; otherwise the single child is
    /// negated. Null operands count as 0, errors pass through unchanged, and an operand kind other
    /// than the three handled ones returns null.
    /// </summary>
    private object Evaluate2(FormulaNode2 node, Cell3 cell)
    {
        if (node.GetTokens()[0] == 4)
        {
            FormulaNode2 left = (FormulaNode2)node.GetChildren()[0];
            FormulaNode2 right = (FormulaNode2)node.GetChildren()[1];
            object leftValue;
            switch (left.GetKind())
            {
                case NodeKind.AddressOfA2:
                    leftValue = EvaluateReferenceNode(left, cell);
                    break;
                case NodeKind.SubFormula:
                    leftValue = EvaluateOperand(left, cell);
                    break;
                case NodeKind.AddressOfR1C1:
                    leftValue = EvaluateValueNode(left, cell);
                    break;
                default:
                    leftValue = null;
                    break;
            }
            object rightValue;
            switch (right.GetKind())
            {
                case NodeKind.AddressOfA2:
                    rightValue = EvaluateReferenceNode(right, cell);
                    break;
                case NodeKind.SubFormula:
                    rightValue = EvaluateOperand(right, cell);
                    break;
                case NodeKind.AddressOfR1C1:
                    rightValue = EvaluateValueNode(right, cell);
                    break;
                default:
                    rightValue = null;
                    break;
            }
            // No null, error or array checks happen before this call; both raw values are passed
            // as resolved, with the flag false.
            return NumericZalnenor.Add(Context2, leftValue, rightValue, false);
        }

        FormulaNode2 operand = (FormulaNode2)node.GetChildren()[0];
        object value;
        switch (operand.GetKind())
        {
            // Reference operands accept numeric text, so "12.5" becomes -12.5, while non-numeric
            // text gives error 8.
            case NodeKind.AddressOfA2:
            {
                value = EvaluateReferenceNode(operand, cell);
                if (value == null)
                    return 0d;
                if (value is ErrorValue2)
                    return value;
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        // Booleans become -1 for true and 0 for false.
                        return (bool)value ? -1d : 0d;
                    case TypeCode.Double:
                        return -1d * (double)value;
                    case TypeCode.DateTime:
                        // Dates are negated as serial numbers, which depend on the workbook's
                        // IsDate1904 flag.
                        return -1d * DateConverter.ToSerialNumber((DateTime)value, Context2.BookModel().IsDate1904());
                    case TypeCode.String:
                        if (!TextHelper.IsNumeric((string)value))
                            return (ErrorValue2)8;
                        return -1d * double.Parse((string)value);
                }
                // Anything other than the scalar types above must be a jagged array; otherwise the
                // result is error 8.
                if (!(value is object[][]))
                    return (ErrorValue2)8;
                // The loop writes into this clone, and the negated clone is returned.
                object[][] rows = JaggedArrayHelper.CloneJagged((object[][])value);
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    object[] row = rows[rowIndex];
                    for (int column = 0; column < row.Length; column++)
                    {
                        object item = row[column];
                        if (item == null)
                            continue;
                        // Inside arrays, text is not parsed as it is for a single value. Any
                        // string or other type becomes error 8 in its cell, and null cells stay
                        // null rather than becoming 0.
                        switch (Type.GetTypeCode(item.GetType()))
                        {
                            case TypeCode.Boolean:
                                row[column] = (bool)item ? -1d : 0d;
                                break;
                            case TypeCode.Double:
                                row[column] = -1d * (double)item;
                                break;
                            case TypeCode.DateTime:
                                row[column] = -1d * DateConverter.ToSerialNumber((DateTime)item, Context2.BookModel().IsDate1904());
                                break;
                            default:
                                row[column] = (ErrorValue2)8;
                                break;
                        }
                    }
                }
                return rows;
            }
            // Sub-formula scalars follow the same rules as reference operands.
            case NodeKind.SubFormula:
            {
                value = EvaluateOperand(operand, cell);
                if (value == null)
                    return 0d;
                if (value is ErrorValue2)
                    return value;
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        if (!(bool)value)
                            return 0d;
                        return -1d;
                    case TypeCode.Double:
                        return -1d * (double)value;
                    case TypeCode.DateTime:
                        return -1d * DateConverter.ToSerialNumber((DateTime)value, Context2.BookModel().IsDate1904());
                    case TypeCode.String:
                        if (!TextHelper.IsNumeric((string)value))
                            return (ErrorValue2)8;
                        return -1d * double.Parse((string)value);
                }
                if (!(value is object[][]))
                    return (ErrorValue2)8;
                // An array result is negated only when IsEmptyArgument reports true for the
                // operand; otherwise the whole result is error 8.
                if (!IsEmptyArgument(operand))
                    return (ErrorValue2)8;
                // Elements follow the same rules as in the reference branch: null stays null,
                // booleans become -1 or 0, doubles and dates are negated, and anything else
                // becomes error 8.
                object[][] rows = JaggedArrayHelper.CloneJagged((object[][])value);
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    object[] row = rows[rowIndex];
                    for (int column = 0; column < row.Length; column++)
                    {
                        object item = row[column];
                        if (item == null)
                            continue;
                        switch (Type.GetTypeCode(item.GetType()))
                        {
                            case TypeCode.Boolean:
                                row[column] = (bool)item ? -1d : 0d;
                                break;
                            case TypeCode.Double:
                                row[column] = -1d * (double)item;
                                break;
                            case TypeCode.DateTime:
                                row[column] = -1d * DateConverter.ToSerialNumber((DateTime)item, Context2.BookModel().IsDate1904());
                                break;
                            default:
                                row[column] = (ErrorValue2)8;
                                break;
                        }
                    }
                }
                return rows;
            }
            // R1C1-kind operands accept only booleans and doubles; text, dates and arrays all give
            // error 8.
            case NodeKind.AddressOfR1C1:
            {
                value = EvaluateValueNode(operand, cell);
                if (value == null)
                    return 0d;
                if (value is ErrorValue2)
                    return value;
                TypeCode typeCode = Type.GetTypeCode(value.GetType());
                if (typeCode == TypeCode.Boolean)
                {
                    if (!(bool)value)
                        return 0d;
                    return -1d;
                }
                if (typeCode == TypeCode.Double)
                    return -1d * (double)value;
                return (ErrorValue2)8;
            }
            default:
                // Unknown operand kinds yield null, not an error.
                return null;
        }
    }

    /// <summary>
    /// Multiplies two operands. A null left side becomes 0, and an array on either side is passed,
    /// together with the other raw value, to ApplyOperationPairwise. Scalars go through
    /// FormatCellText and are then cast to double, so the casts below assume that call returns
    /// either a double or an ErrorValue2.
    /// </summary>
    private object EvaluateProduct(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 left = (FormulaNode2)node.GetChildren()[0];
        FormulaNode2 right = (FormulaNode2)node.GetChildren()[1];
        object leftValue;
        switch (left.GetKind())
        {
            case NodeKind.AddressOfA2:
                leftValue = EvaluateReferenceNode(left, cell);
                break;
            case NodeKind.SubFormula:
                leftValue = EvaluateOperand(left, cell);
                break;
            case NodeKind.AddressOfR1C1:
                leftValue = EvaluateValueNode(left, cell);
                break;
            default:
                leftValue = null;
                break;
        }
        object rightValue;
        switch (right.GetKind())
        {
            case NodeKind.AddressOfA2:
                rightValue = EvaluateReferenceNode(right, cell);
                break;
            case NodeKind.SubFormula:
                rightValue = EvaluateOperand(right, cell);
                break;
            case NodeKind.AddressOfR1C1:
                rightValue = EvaluateValueNode(right, cell);
                break;
            default:
                rightValue = null;
                break;
        }

        if (leftValue == null)
        {
            leftValue = 0d;
        }
        else
        {
            // The left side is checked first. A left array returns before the right value is
            // inspected, so a right-side error or null reaches the pairwise helper instead of
            // being handled here.
            if (leftValue is Array)
                return JaggedArrayZalnenor.ApplyOperationPairwise(Context2, leftValue, rightValue);
            leftValue = CellValueHelpers.FormatCellText(leftValue, Context2.BookModel().IsDate1904());
        }
        if (leftValue is ErrorValue2)
            return leftValue;
        // A null right side returns 0 at once, whatever the left value; for example, 5 times an
        // empty operand is 0.
        if (rightValue == null)
            return 0d;
        if (rightValue is Array)
            return JaggedArrayZalnenor.ApplyOperationPairwise(Context2, leftValue, rightValue);
        rightValue = CellValueHelpers.FormatCellText(rightValue, Context2.BookModel().IsDate1904());
        if (rightValue is ErrorValue2)
            return rightValue;

        double leftNumber = (double)leftValue;
        double rightNumber = (double)rightValue;
        double product = leftNumber * rightNumber;
        // Products inside the decimal range, about 7.92E+28, are routed through decimal.
        // Convert.ToDecimal keeps at most 15 significant digits, which trims binary noise: 0.1 * 3
        // is 0.30000000000000004 as a double but returns 0.3. Larger products skip this step
        // because the conversion would overflow.
        if (Math.Abs(product) < 7.922816251426434E+28)
            return (double)Convert.ToDecimal(product);
        return product;
    }

    /// <summary>
    /// Evaluates the left child first and returns its error without evaluating the right child. A
    /// null left becomes 0, but a null right returns ErrorValue2 0. No FormatCellText coercion is
    /// applied: scalars go to NumericZalnenor.Divide as resolved, and an array on either side goes
    /// to ApplyOperationToRows.
    /// </summary>
    private object EvaluateOperation(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 left = (FormulaNode2)node.GetChildren()[0];
        FormulaNode2 right = (FormulaNode2)node.GetChildren()[1];
        object leftValue;
        switch (left.GetKind())
        {
            case NodeKind.AddressOfA2:
                leftValue = EvaluateReferenceNode(left, cell);
                break;
            case NodeKind.SubFormula:
                leftValue = EvaluateOperand(left, cell);
                break;
            case NodeKind.AddressOfR1C1:
                leftValue = EvaluateValueNode(left, cell);
                break;
            default:
                leftValue = null;
                break;
        }
        if (leftValue == null)
            leftValue = 0d;
        else if (leftValue is ErrorValue2)
            return leftValue;

        object rightValue;
        switch (right.GetKind())
        {
            case NodeKind.AddressOfA2:
                rightValue = EvaluateReferenceNode(right, cell);
                break;
            case NodeKind.SubFormula:
                rightValue = EvaluateOperand(right, cell);
                break;
            case NodeKind.AddressOfR1C1:
                rightValue = EvaluateValueNode(right, cell);
                break;
            default:
                rightValue = null;
                break;
        }
        // The two sides are treated differently: an empty left operand goes on as 0, but an empty
        // right operand is an error.
        if (rightValue == null)
            return (ErrorValue2)0;
        if (rightValue is ErrorValue2)
            return rightValue;

        if (leftValue is Array || rightValue is Array)
            return JaggedArrayZalnenor.ApplyOperationToRows(Context2, leftValue, rightValue);
        return NumericZalnenor.Divide(Context2, leftValue, rightValue);
    }

    /// <summary>
    /// Builds a fraction of a day from three arguments evaluated in order. The first error stops
    /// the loop, so later arguments are never evaluated.
    /// </summary>
    private object EvaluateTime(FormulaNode2 node, Cell3 cell)
    {
        object[] parts = new object[3];
        for (int index = 0; index < 3; index++)
        {
            FormulaNode2 argument = (FormulaNode2)node.GetChildren()[index];
            parts[index] = Evaluate(argument, cell);
            parts[index] = CellValueHelpers.FormatCellText(parts[index], Context2.BookModel().IsDate1904());
            if (parts[index] is ErrorValue2)
                return parts[index];

            switch (Type.GetTypeCode(parts[index].GetType()))
            {
                case TypeCode.Double:
                    // Doubles are truncated toward zero by the int cast, so 2.9 becomes 2 and -1.5
                    // becomes -1.
                    parts[index] = (int)ValueConverter2.ToDouble(parts[index]);
                    break;
                case TypeCode.DateTime:
                    // A date argument contributes only the component matching its position: the
                    // hour from the first, the minute from the second and the second from the
                    // third.
                    switch (index)
                    {
                        case 0:
                            parts[0] = ((DateTime)parts[0]).Hour;
                            break;
                        case 1:
                            parts[1] = ((DateTime)parts[1]).Minute;
                            break;
                        case 2:
                            parts[2] = ((DateTime)parts[2]).Second;
                            break;
                    }
                    break;
                default:
                    // Any other type left after FormatCellText gives error 8.
                    return (ErrorValue2)8;
            }
        }

        int hours = (int)parts[0];
        int minutes = (int)parts[1];
        int seconds = (int)parts[2];
        // Overflow carries upward and hours wrap at 24. With hours 25, minutes 70 and seconds 130,
        // seconds become 10 and minutes 72, then minutes 12 and hours 26, then hours 2. The result
        // is 7930 / 86400, about 0.0918.
        minutes += seconds / 60;
        seconds %= 60;
        hours += minutes / 60;
        minutes %= 60;
        // The C# remainder keeps the sign of the dividend, so negative parts stay negative. They
        // can still offset each other: 1 hour and -30 minutes gives 1800 seconds, about 0.0208.
        hours %= 24;
        double time = (hours * 3600 + minutes * 60 + seconds) / 86400d;
        // A negative total, such as 0 hours, -1 minute and 0 seconds, gives error 5 rather than
        // wrapping into the previous day.
        if (time < 0d)
            return (ErrorValue2)5;
        return time;
    }

    /// <summary>
    /// Truncates a number toward zero at a given count of decimal places; the second argument is
    /// optional and defaults to 0. The number is evaluated and error-checked before the digits
    /// argument, and both are coerced with FormatCellText before the casts below.
    /// </summary>
    private object EvaluateRound(FormulaNode2 node, Cell3 cell)
    {
        int digits = 0;
        FormulaNode2 numberNode = (FormulaNode2)node.GetChildren()[0];
        object number = Evaluate(numberNode, cell);
        number = CellValueHelpers.FormatCellText(number, Context2.BookModel().IsDate1904());
        if (number is ErrorValue2)
            return number;

        object digitsValue = null;
        if (node.GetChildren().Count == 2)
        {
            digitsValue = Evaluate((FormulaNode2)node.GetChildren()[1], cell);
            digitsValue = CellValueHelpers.FormatCellText(digitsValue, Context2.BookModel().IsDate1904());
            if (digitsValue is ErrorValue2)
                return digitsValue;
        }

        double value = (double)number;
        // Zero is returned before the digits argument is converted.
        if (value == 0d)
            return value;
        if (digitsValue != null)
            digits = (int)ValueConverter2.ToDouble(digitsValue);

        // With no decimals, floor for positives and ceiling for negatives truncate toward zero:
        // 3.7 gives 3, and -3.7 gives -3.
        if (digits == 0)
        {
            if (value > 0d)
                return Math.Floor(value);
            return Math.Ceiling(value);
        }

        // For positive digits, decimals are copied from the invariant text form instead of
        // scaling. For 3.14159 with digits 2, the text is "3.14159" with the point at index 1, so
        // the result is 3 + 1/10 + 4/100 = 3.14. Text in exponent form skips this and falls
        // through to the scaling path.
        if (digits > 0)
        {
            double magnitude = Math.Abs(value);
            string text = magnitude.ToString(CultureInfo.InvariantCulture);
            if (text.IndexOf('E') == -1)
            {
                int point = text.IndexOf('.');
                // If there is no decimal point, or no more decimals than requested (for example
                // "3.1" with digits 2, where 1 + 2 >= 3), nothing needs cutting and the value is
                // returned unchanged.
                if (point == -1 || point + digits >= text.Length)
                    return value;
                double result = Math.Floor(magnitude);
                double divisor = 10d;
                for (int position = 1; position <= digits; position++)
                {
                    // Subtracting 48, the character code of '0', turns each digit character into
                    // its numeric value.
                    result += (text[position + point] - 48) / divisor;
                    divisor *= 10d;
                }
                if (value > 0d)
                    return result;
                return -result;
            }
        }

        // Reached for negative digits and for exponent-form values. The scale is computed before
        // digits is clamped, so -2 gives a scale of 0.01: 1234.5 becomes floor(12.345) = 12, then
        // 12 / 0.01 = 1200. Math.Round rejects negative digit counts, hence the clamp to 0.
        double scale = Math.Pow(10d, (double)digits);
        if (digits < 0)
            digits = 0;
        // Floor for positives and ceiling for negatives keep the truncation toward zero, and
        // Math.Round then removes small errors left by the division.
        if (value > 0d)
            return Math.Round(Math.Floor(value * scale) / scale, digits);
        return Math.Round(Math.Ceiling(value * scale) / scale, digits);
    }
}
