/*
 * Evaluates several formula node shapes for one cell and returns a double, an array, a string or
 * an ErrorValue2. ReadOperand sends each child to ReadCellValue, EvaluateReference or Evaluate
 * according to its operand kind. The other methods build on it or on EvaluateToken: unary negation
 * or binary addition, multiplication, a two-operand division, building a day fraction from three
 * parts, truncation to a digit count, and case conversion. Operands that read as null usually
 * count as zero. Error values found in operands are returned unchanged rather than combined.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// An operand kind outside the three cases yields null, which the callers below mostly treat as
    /// an empty operand.
    /// </summary>
    private object ReadOperand(DocumentNode operand, Cell cell)
    {
        switch (operand.Kind())
        {
            case OperandKind2.Value:
                return ReadCellValue(operand, cell);
            case OperandKind2.Reference:
                return EvaluateReference(operand, cell);
            case OperandKind2.Expression:
                return Evaluate(operand, cell);
            default:
                return null;
        }
    }

    /// <summary>
    /// Changes the array in place, so callers pass a copy made by JaggedArrayUtil.CopyJaggedArray
    /// to leave the evaluated source unchanged. Null cells stay null, and any element that is not a
    /// boolean, double or DateTime becomes a Value error.
    /// </summary>
    private void NegateElements(object[][] rows)
    {
        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
        {
            object[] row = rows[rowIndex];
            for (int column = 0; column < row.Length; column++)
            {
                object item = row[column];
                if (item == null)
                {
                    continue;
                }
                switch (Type.GetTypeCode(item.GetType()))
                {
                    case TypeCode.Boolean:
                        // A boolean counts as 1 or 0 before negation, so true becomes -1 and false
                        // becomes 0.
                        row[column] = (bool)item ? -1d : 0d;
                        break;
                    case TypeCode.Double:
                        row[column] = -1d * (double)item;
                        break;
                    case TypeCode.DateTime:
                        // Dates are negated as serial day numbers, converted with the document's
                        // own setting from xip().
                        row[column] = -1d * FormatDetector.ToSerialDate((DateTime)item, Context.Document().xip());
                        break;
                    default:
                        row[column] = ErrorValue2.Value;
                        break;
                }
            }
        }
    }

    private object EvaluateFunction(DocumentNode node, Cell cell)
    {
        // When the first payload byte is 4, the node holds two children and is evaluated as an
        // addition through AddValues. Any other node negates its single child.
        if (node.Payload()[0] == 4)
        {
            DocumentNode left = (DocumentNode)node.Children()[0];
            DocumentNode right = (DocumentNode)node.Children()[1];
            object leftValue = ReadOperand(left, cell);
            object rightValue = ReadOperand(right, cell);
            return ApproximateMath.AddValues(Context, leftValue, rightValue, false);
        }

        DocumentNode operand = (DocumentNode)node.Children()[0];
        switch (operand.Kind())
        {
            case OperandKind2.Value:
            {
                object value = ReadCellValue(operand, cell);
                if (value == null)
                {
                    // An empty operand negates to 0.
                    return 0d;
                }
                if (value is ErrorValue2)
                {
                    return value;
                }
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        return (bool)value ? -1d : 0d;
                    case TypeCode.Double:
                        return -1d * (double)value;
                    case TypeCode.DateTime:
                        return -1d * FormatDetector.ToSerialDate((DateTime)value, Context.Document().xip());
                    case TypeCode.String:
                        if (!SpreadsheetUtilities.IsNumericCandidate((string)value))
                        {
                            return ErrorValue2.Value;
                        }
                        // Text passes only if IsNumericCandidate accepts it. double.Parse then
                        // uses the current culture.
                        return -1d * double.Parse((string)value);
                    default:
                        if (!(value is object[][]))
                        {
                            return ErrorValue2.Value;
                        }
                        value = JaggedArrayUtil.CopyJaggedArray((object[][])value);
                        NegateElements((object[][])value);
                        return value;
                }
            }
            case OperandKind2.Reference:
            {
                object value = EvaluateReference(operand, cell);
                if (value == null)
                {
                    return 0d;
                }
                if (value is ErrorValue2)
                {
                    return value;
                }
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        if (!(bool)value)
                        {
                            return 0d;
                        }
                        return -1d;
                    case TypeCode.Double:
                        return -1d * (double)value;
                    case TypeCode.DateTime:
                        return -1d * FormatDetector.ToSerialDate((DateTime)value, Context.Document().xip());
                    case TypeCode.String:
                        if (!SpreadsheetUtilities.IsNumericCandidate((string)value))
                        {
                            return ErrorValue2.Value;
                        }
                        return -1d * double.Parse((string)value);
                    default:
                        if (!(value is object[][]))
                        {
                            return ErrorValue2.Value;
                        }
                        // A reference that yields an array is negated element-wise only when
                        // IsEmptyReference accepts the operand. Otherwise the result is a Value
                        // error.
                        if (!IsEmptyReference(operand))
                        {
                            return ErrorValue2.Value;
                        }
                        value = JaggedArrayUtil.CopyJaggedArray((object[][])value);
                        NegateElements((object[][])value);
                        return value;
                }
            }
            case OperandKind2.Expression:
            {
                object value = Evaluate(operand, cell);
                if (value == null)
                {
                    return 0d;
                }
                if (value is ErrorValue2)
                {
                    return value;
                }
                TypeCode typeCode = Type.GetTypeCode(value.GetType());
                if (typeCode == TypeCode.Boolean)
                {
                    if (!(bool)value)
                    {
                        return 0d;
                    }
                    return -1d;
                }
                if (typeCode == TypeCode.Double)
                {
                    return -1d * (double)value;
                }
                // Only booleans and doubles negate when they come from a nested expression. Text,
                // dates and arrays here give a Value error.
                return ErrorValue2.Value;
            }
            default:
                return null;
        }
    }

    private object EvaluateProduct(DocumentNode node, Cell cell)
    {
        DocumentNode left = (DocumentNode)node.Children()[0];
        DocumentNode right = (DocumentNode)node.Children()[1];
        object leftValue = ReadOperand(left, cell);
        object rightValue = ReadOperand(right, cell);

        // Both operands are evaluated before either is checked, so the right side is read even
        // when the left is an error.
        if (leftValue == null)
        {
            leftValue = 0d;
        }
        else
        {
            if (leftValue is Array)
            {
                // When the left side is an array, the raw right value goes to ApplyPairwise
                // without null or text conversion.
                return JaggedArrayMath.ApplyPairwise(Context, leftValue, rightValue);
            }
            leftValue = FormulaHelper.ParseNumericText(leftValue, Context.Document().xip());
        }
        if (leftValue is ErrorValue2)
        {
            return leftValue;
        }

        if (rightValue == null)
        {
            // An empty right operand makes the product 0, whatever the left holds.
            return 0d;
        }
        if (rightValue is Array)
        {
            return JaggedArrayMath.ApplyPairwise(Context, leftValue, rightValue);
        }
        rightValue = FormulaHelper.ParseNumericText(rightValue, Context.Document().xip());
        if (rightValue is ErrorValue2)
        {
            return rightValue;
        }

        double product = (double)leftValue * (double)rightValue;
        // The bound keeps the value inside decimal's range, so Convert.ToDecimal does not
        // overflow. The round trip keeps about 15 significant digits. For example, 0.1 * 3 gives
        // 0.30000000000000004, which comes back as 0.3.
        if (Math.Abs(product) < 7.922816251426434e+28)
        {
            return (double)Convert.ToDecimal(product);
        }
        return product;
    }

    /// <summary>
    /// Despite the name, this divides the left operand by the right. An error on the left returns
    /// before the right operand is evaluated.
    /// </summary>
    private object EvaluateSum(DocumentNode node, Cell cell)
    {
        DocumentNode left = (DocumentNode)node.Children()[0];
        DocumentNode right = (DocumentNode)node.Children()[1];
        object leftValue = ReadOperand(left, cell);
        if (leftValue == null)
        {
            leftValue = 0d;
        }
        else if (leftValue is ErrorValue2)
        {
            return leftValue;
        }

        object rightValue = ReadOperand(right, cell);
        if (rightValue == null)
        {
            // An empty divisor gives a DivideByZero error, while an empty dividend counts as 0.
            return ErrorValue2.DivideByZero;
        }
        if (rightValue is ErrorValue2)
        {
            return rightValue;
        }

        if (leftValue is Array || rightValue is Array)
        {
            // If either side is an array, UpdateInPlace handles the whole operation.
            return JaggedArrayMath.UpdateInPlace(Context, leftValue, rightValue);
        }
        return ApproximateMath.DivideValues(Context, leftValue, rightValue);
    }

    private object EvaluateTime(DocumentNode node, Cell cell)
    {
        object[] parts = new object[3];
        for (int index = 0; index < 3; index++)
        {
            DocumentNode child = (DocumentNode)node.Children()[index];
            // Each of the three children is read with EvaluateToken and then run through
            // ParseNumericText. The first error found stops the loop.
            parts[index] = EvaluateToken(child, cell);
            parts[index] = FormulaHelper.ParseNumericText(parts[index], Context.Document().xip());
            if (parts[index] is ErrorValue2)
            {
                return parts[index];
            }
            switch (Type.GetTypeCode(parts[index].GetType()))
            {
                case TypeCode.Double:
                    // The int cast truncates toward zero, so 2.9 hours counts as 2.
                    parts[index] = (int)ValueConverter.ToDouble(parts[index]);
                    break;
                case TypeCode.DateTime:
                    DateTime date = (DateTime)parts[index];
                    // A date supplies only the field matching its position: hour for the first
                    // part, minute for the second and second for the third.
                    if (index == 0)
                    {
                        parts[0] = date.Hour;
                    }
                    else if (index == 1)
                    {
                        parts[1] = date.Minute;
                    }
                    else
                    {
                        parts[2] = date.Second;
                    }
                    break;
                default:
                    return ErrorValue2.Value;
            }
        }

        int hours = (int)parts[0];
        int minutes = (int)parts[1];
        int seconds = (int)parts[2];
        // Overflow carries upward. For example, 0 hours, 90 minutes and 75 seconds becomes 1 hour,
        // 31 minutes and 15 seconds, giving 5475 / 86400, about 0.0634.
        minutes += seconds / 60;
        seconds %= 60;
        hours += minutes / 60;
        minutes %= 60;
        // Hours wrap modulo 24, so 25 becomes 1. C# keeps the sign of a negative remainder, so -1
        // hour stays -1 and ends in the Number error below.
        hours %= 24;
        double time = (hours * 3600 + minutes * 60 + seconds) / 86400d;
        if (time < 0d)
        {
            return ErrorValue2.Number;
        }
        return time;
    }

    /// <summary>
    /// Truncates toward zero to the requested number of decimal places, with 0 places when there is
    /// no second child. Negative digit counts truncate to the left of the point.
    /// </summary>
    private object EvaluateRounding(DocumentNode node, Cell cell)
    {
        int digits = 0;
        DocumentNode first = (DocumentNode)node.Children()[0];
        object number = EvaluateToken(first, cell);
        number = FormulaHelper.ParseNumericText(number, Context.Document().xip());
        if (number is ErrorValue2)
        {
            return number;
        }

        object digitsValue = null;
        if (node.Children().Count == 2)
        {
            digitsValue = EvaluateToken((DocumentNode)node.Children()[1], cell);
            digitsValue = FormulaHelper.ParseNumericText(digitsValue, Context.Document().xip());
            if (digitsValue is ErrorValue2)
            {
                return digitsValue;
            }
        }

        double value = (double)number;
        if (value == 0d)
        {
            // Zero returns at once whatever the digit count.
            return value;
        }
        if (digitsValue != null)
        {
            digits = (int)ValueConverter.ToDouble(digitsValue);
        }
        if (digits == 0)
        {
            // Floor for positive values and Ceiling for negative ones both move toward zero, so
            // -2.7 becomes -2.
            if (value > 0d)
            {
                return Math.Floor(value);
            }
            return Math.Ceiling(value);
        }

        if (digits > 0)
        {
            double magnitude = Math.Abs(value);
            // The digits are taken from the invariant-culture text so that binary representation
            // error is not truncated along with them. For example, 2.675 with 2 digits reads
            // "2.675" and builds 2 + 0.6 + 0.07 = 2.67.
            string text = magnitude.ToString(CultureInfo.InvariantCulture);
            if (text.IndexOf('E') == -1)
            {
                int point = text.IndexOf('.');
                // A value with no fractional part, or with no more decimals than requested, is
                // already exact and is returned unchanged.
                if (point == -1 || point + digits >= text.Length)
                {
                    return value;
                }
                double truncated = Math.Floor(magnitude);
                double divisor = 10d;
                for (int position = 1; position <= digits; position++)
                {
                    // This digit arithmetic assumes the characters after the point are decimal
                    // digits. Text in scientific notation skips this block and falls through to
                    // the scaling path.
                    truncated += (text[position + point] - '0') / divisor;
                    divisor *= 10d;
                }
                if (value > 0d)
                {
                    return truncated;
                }
                return -truncated;
            }
        }

        // For example, 1234.5 with -2 digits uses a scale of 0.01: Floor(12.345) = 12, then 12 /
        // 0.01 = 1200.
        double scale = Math.Pow(10d, digits);
        if (digits < 0)
        {
            // Math.Round rejects a negative digit count, so it is clamped to 0 after the scale has
            // been computed.
            digits = 0;
        }
        if (value > 0d)
        {
            // The final Math.Round removes binary residue left by multiplying and dividing by the
            // scale.
            return Math.Round(Math.Floor(value * scale) / scale, digits);
        }
        return Math.Round(Math.Ceiling(value * scale) / scale, digits);
    }

    private object EvaluateCase(DocumentNode node, Cell cell, bool upperCase)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        if (value == null)
        {
            // An empty argument becomes an empty string rather than an error.
            return "";
        }
        if (value is ErrorValue2)
        {
            return value;
        }
        if (upperCase)
        {
            // ToString and ToUpper or ToLower follow the current culture, so numbers are formatted
            // and letters mapped according to the thread's settings.
            return value.ToString().ToUpper();
        }
        return value.ToString().ToLower();
    }
}
