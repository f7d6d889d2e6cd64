internal partial class FormulaEvaluator7
{
    /// <summary>
    /// Returns the tangent of its single argument, with the argument taken as radians by Math.Tan.
    /// The argument is resolved against the cell and passed through ParseNumericText with the
    /// workbook's 1904 date setting. A non-double result of that step comes back to the caller
    /// unchanged instead of being computed on.
    /// </summary>
    private object EvaluateTan(DocumentNode node, Cell cell)
    {
        object value = default;
        DocumentNode argument = default;
        // Only exactly one child is accepted. Any other count throws a CriteriaException with
        // InvalidArgumentCount rather than returning an error value.
        if (node.Children().Count == 1)
        {
            argument = (DocumentNode)node.Children()[0];
            value = FormulaHelper.ParseNumericText(ResolveValue(argument, cell), Context.Document().IsDate1904());
            // Only a double reaches Math.Tan. Any other parsed result, such as an ErrorValue2,
            // falls through to the final return as it is.
            if (value is double)
            {
                return System.Math.Tan((double)value);
            }
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "TAN" + cell.Context().Worksheet().Name() + "TAN" + cell.Address());
        }
        // Reached only when the parsed argument was not a double, so the value from
        // ParseNumericText is returned as the function result.
        return value;
    }

    /// <summary>
    /// Hyperbolic tangent, using the same resolve, parse and pass-through pattern as EvaluateTan.
    /// Math.Tanh stays within -1 to 1, so no range check is needed on the result.
    /// </summary>
    private object EvaluateTanh(DocumentNode node, Cell cell)
    {
        object value = default;
        DocumentNode argument = default;
        if (node.Children().Count == 1)
        {
            argument = (DocumentNode)node.Children()[0];
            value = FormulaHelper.ParseNumericText(ResolveValue(argument, cell), Context.Document().IsDate1904());
            if (value is double)
            {
                return System.Math.Tanh((double)value);
            }
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "TANH" + cell.Context().Worksheet().Name() + "TANH" + cell.Address());
        }
        return value;
    }

    /// <summary>
    /// Inverse hyperbolic sine, computed directly from its logarithmic form rather than through a
    /// library call.
    /// </summary>
    private object EvaluateAsinh(DocumentNode node, Cell cell)
    {
        object value = default;
        DocumentNode argument = default;
        double number = default;
        if (node.Children().Count == 1)
        {
            argument = (DocumentNode)node.Children()[0];
            value = FormulaHelper.ParseNumericText(ResolveValue(argument, cell), Context.Document().IsDate1904());
            if (value is double)
            {
                number = (double)value;
                // This is ln(x + sqrt(x² + 1)), which is defined for every real x, so no domain
                // check is needed. For x = 0 it gives ln(0 + 1) = 0, and for x = 1 it gives ln(1 +
                // √2) ≈ 0.8814.
                return (System.Math.Log(number + System.Math.Sqrt(number * number + 1)));
            }
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "ASINH" + cell.Context().Worksheet().Name() + "ASINH" + cell.Address());
        }
        return value;
    }

    /// <summary>
    /// Inverse hyperbolic cosine via ln(x + sqrt(x² - 1)), which is real only for x ≥ 1.
    /// </summary>
    private object EvaluateAcosh(DocumentNode node, Cell cell)
    {
        object value = default;
        double number = default;
        DocumentNode argument = default;
        if (node.Children().Count == 1)
        {
            argument = (DocumentNode)node.Children()[0];
            value = FormulaHelper.ParseNumericText(ResolveValue(argument, cell), Context.Document().IsDate1904());
            if (value is double)
            {
                number = (double)value;
                // Inputs below 1 would need the square root of a negative number, so they yield
                // the Num error instead of NaN. The boundary x = 1 is allowed and gives ln(1 + 0)
                // = 0.
                if (number < 1)
                {
                    return ErrorValue2.Num;
                }
                else
                {
                    return (System.Math.Log(number + System.Math.Sqrt((number * number - 1))));
                }
            }
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "ACOSH" + cell.Context().Worksheet().Name() + "ACOSH" + cell.Address());
        }
        return value;
    }

    /// <summary>
    /// Inverse hyperbolic tangent via ln((1 + x) / (1 - x)) / 2, defined only on the open interval
    /// between -1 and 1.
    /// </summary>
    private object EvaluateAtanh(DocumentNode node, Cell cell)
    {
        object value = default;
        double number = default;
        DocumentNode argument = default;
        if (node.Children().Count == 1)
        {
            argument = (DocumentNode)node.Children()[0];
            value = FormulaHelper.ParseNumericText(ResolveValue(argument, cell), Context.Document().IsDate1904());
            if (value is double)
            {
                number = (double)value;
                // Both endpoints are rejected: at x = 1 the quotient divides by zero, and at x =
                // -1 the logarithm of zero is taken. Either endpoint yields Num.
                if ((number <= -1 || number >= 1))
                {
                    return ErrorValue2.Num;
                }
                else
                {
                    // Example: x = 0.5 gives ln(1.5 / 0.5) / 2 = ln(3) / 2 ≈ 0.5493.
                    return (System.Math.Log(((1 + number) / (1 - number))) / 2.0);
                }
            }
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "ATANH" + cell.Context().Worksheet().Name() + "ATANH" + cell.Address());
        }
        return value;
    }

    /// <summary>
    /// Arctangent of one argument in radians. Math.Atan accepts every double, so there is no range
    /// check.
    /// </summary>
    private object EvaluateAtan(DocumentNode node, Cell cell)
    {
        object value = default;
        DocumentNode argument = default;
        double number = default;
        if (node.Children().Count == 1)
        {
            argument = (DocumentNode)node.Children()[0];
            value = FormulaHelper.ParseNumericText(ResolveValue(argument, cell), Context.Document().IsDate1904());
            if (value is double)
            {
                number = (double)value;
                return System.Math.Atan(number);
            }
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "ATAN" + cell.Context().Worksheet().Name() + "ATAN" + cell.Address());
        }
        return value;
    }

    /// <summary>
    /// Two-argument arctangent. The first argument is held as xValue and the second as yValue, and
    /// they are handed to Math.Atan2 in (y, x) order.
    /// </summary>
    private object EvaluateAtan2(DocumentNode node, Cell cell)
    {
        object xValue = default, yValue = default;
        DocumentNode argument = default;
        // A null child list is checked before Count is read, so it throws the same argument-count
        // exception instead of failing on the null.
        if (node.Children() == null)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "ATAN2" + cell.Context().Worksheet().Name() + "ATAN2" + cell.Address());
        }
        if (node.Children().Count == 2)
        {
            argument = (DocumentNode)node.Children()[0];
            xValue = ResolveValue(argument, cell);
            xValue = FormulaHelper.ParseNumericText(xValue, Context.Document().IsDate1904());
            // Each argument's error is returned as soon as it is found. The second argument is not
            // resolved if the first has already failed.
            if (xValue is ErrorValue2)
            {
                return xValue;
            }
            argument = (DocumentNode)node.Children()[1];
            yValue = ResolveValue(argument, cell);
            yValue = FormulaHelper.ParseNumericText(yValue, Context.Document().IsDate1904());
            if (yValue is ErrorValue2)
            {
                return yValue;
            }
            // Both coordinates being zero yields Div0. A zero in only one of them is passed on to
            // Math.Atan2.
            if ((double)yValue == 0 && (double)xValue == 0)
            {
                return ErrorValue2.Div0;
            }
            // Example: ATAN2(1, 1) gives Math.Atan2(1, 1) = π/4 ≈ 0.7854, and ATAN2(-1, 0) gives
            // Math.Atan2(0, -1) = π.
            return (System.Math.Atan2((double)yValue, (double)xValue));
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "ATAN2" + cell.Context().Worksheet().Name() + "ATAN2" + cell.Address());
        }
    }

    /// <summary>
    /// Square root of one argument. A non-double parsed value is passed back unchanged, as in the
    /// other single-argument functions here.
    /// </summary>
    private object EvaluateSqrt(DocumentNode node, Cell cell)
    {
        object value = default;
        DocumentNode argument = default;
        if (node.Children().Count == 1)
        {
            argument = (DocumentNode)node.Children()[0];
            value = FormulaHelper.ParseNumericText(ResolveValue(argument, cell), Context.Document().IsDate1904());
            if (value is double)
            {
                // Negative inputs yield Num instead of the NaN that Math.Sqrt would return. Zero
                // is allowed and gives 0.
                if ((double)value >= 0)
                {
                    return (System.Math.Sqrt((double)value));
                }
                else
                {
                    return ErrorValue2.Num;
                }
            }
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "SQRT" + cell.Context().Worksheet().Name() + "SQRT" + cell.Address());
        }
        return value;
    }

    /// <summary>
    /// Exponential e^x of one argument. Unlike the functions above, this one checks for an error
    /// value rather than testing for a double.
    /// </summary>
    private object EvaluateExp(DocumentNode node, Cell cell)
    {
        object value = default;
        double result = default;
        DocumentNode argument = default;
        if (node.Children().Count == 1)
        {
            argument = (DocumentNode)node.Children()[0];
            value = ResolveValue(argument, cell);
            value = FormulaHelper.ParseNumericText(value, Context.Document().IsDate1904());
            // Every non-error parsed value is cast to double here, so this path relies on
            // ParseNumericText returning either an ErrorValue2 or a double.
            if (!(value is ErrorValue2))
            {
                result = System.Math.Exp((double)value);
                // Overflow is reported as Num. For example, e^710 exceeds double.MaxValue, so
                // Math.Exp returns infinity and the function returns Num. A large negative x
                // simply underflows to 0.
                if (!double.IsInfinity(((double)result)))
                {
                    return result;
                }
                else
                {
                    return ErrorValue2.Num;
                }
            }
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "EXP" + cell.Context().Worksheet().Name() + "EXP" + cell.Address());
        }
        return value;
    }

    /// <summary>
    /// Natural logarithm. An error from parsing is returned first, and any other value is then cast
    /// to double.
    /// </summary>
    private object EvaluateLn(DocumentNode node, Cell cell)
    {
        object value = default;
        double number = default;
        DocumentNode argument = default;
        if (node.Children().Count == 1)
        {
            argument = (DocumentNode)node.Children()[0];
            value = ResolveValue(argument, cell);
            value = FormulaHelper.ParseNumericText(value, Context.Document().IsDate1904());
            if (value is ErrorValue2)
            {
                return value;
            }
            number = (double)value;
            // Zero and negative inputs yield Num, where Math.Log would return negative infinity or
            // NaN.
            if (number <= 0)
            {
                return ErrorValue2.Num;
            }
            return (System.Math.Log((double)number));
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "LN" + cell.Context().Worksheet().Name() + "LN" + cell.Address());
        }
    }

    /// <summary>
    /// Base-10 logarithm with the same error and domain rules as EvaluateLn. For example, 1000
    /// gives 3 and 0 gives Num.
    /// </summary>
    private object EvaluateLog10(DocumentNode node, Cell cell)
    {
        object value = default;
        DocumentNode argument = default;
        if (node.Children().Count == 1)
        {
            argument = (DocumentNode)node.Children()[0];
            value = ResolveValue(argument, cell);
            value = FormulaHelper.ParseNumericText(value, Context.Document().IsDate1904());
            if (value is ErrorValue2)
            {
                return value;
            }
            if ((double)value <= 0)
            {
                return ErrorValue2.Num;
            }
            else
            {
                return (System.Math.Log10((double)value));
            }
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "LOG10" + cell.Context().Worksheet().Name() + "LOG10" + cell.Address());
        }
    }

    /// <summary>
    /// Returns -1, 0 or 1 as a double according to the sign of the parsed argument.
    /// </summary>
    private object EvaluateSign(DocumentNode node, Cell cell)
    {
        object value = default;
        double number = default;
        DocumentNode argument = default;
        if (node.Children().Count == 1)
        {
            argument = (DocumentNode)node.Children()[0];
            value = ResolveValue(argument, cell);
            value = FormulaHelper.ParseNumericText(value, Context.Document().IsDate1904());
            if (value is ErrorValue2)
            {
                return value;
            }
            number = (double)value;
            // Only strictly negative and strictly positive values get -1 or 1. Zero, and NaN
            // (which fails both tests), fall through to 0.
            if (number < 0)
            {
                return -1d;
            }
            else if (number > 0)
            {
                return 1d;
            }
            return 0d;
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, "SIGN" + cell.Context().Worksheet().Name() + "SIGN" + cell.Address());
        }
    }

    /// <summary>
    /// Absolute value. The argument is not passed through ParseNumericText, so the resolved value's
    /// runtime type alone picks the conversion.
    /// </summary>
    private object EvaluateAbs(DocumentNode node, Cell cell)
    {
        System.TypeCode typeCode = default;
        DocumentNode argument = default;
        object value;
        // The first child is read without any check on the argument count.
        argument = (DocumentNode)node.Children()[0];
        value = ResolveValue(argument, cell);
        // An empty or missing argument value counts as zero.
        if (value == null)
        {
            return 0d;
        }
        if (value is ErrorValue2)
        {
            return value;
        }
        // Array arguments are handed whole to JaggedArrayMath.AbsoluteValues, which receives the
        // evaluation context along with the array.
        if (value is System.Array)
        {
            return JaggedArrayMath.AbsoluteValues(Context, value);
        }
        // The switch works on the TypeCode of the resolved value, so only double, DateTime and
        // bool are converted. Every other type, text included, yields the Value error.
        typeCode = System.Type.GetTypeCode(value.GetType());
        switch (typeCode)
        {
            case System.TypeCode.Double:
                return System.Math.Abs((double)value);
            case System.TypeCode.DateTime:
                // Dates are first turned into serial numbers using the workbook's 1904 setting,
                // and the absolute value of that serial is returned.
                return System.Math.Abs(FormatDetector.ToSerialDate((System.DateTime)value, Context.Document().IsDate1904()));
            case System.TypeCode.Boolean:
                if ((bool)value == true)
                {
                    return 1.0;
                }
                else
                {
                    return 0.0;
                }
            default:
                return ErrorValue2.Value;
        }
    }

    /// <summary>
    /// Builds an address string from a row number, a column number, an optional style code and an
    /// optional sheet name. textKey's text is inserted to mark the absolute parts and to join the
    /// sheet name to the address.
    /// </summary>
    private object EvaluateAddress(DocumentNode node, Cell cell)
    {
        object columnValue = default;
        bool absoluteRow = default;
        bool absoluteColumn = default;
        DocumentNode styleNode = default;
        object style = default;
        string sheetName = default;
        object sheet = default;
        string result = default;
        int position = default;
        int row = default;
        int column = default;
        DocumentNode rowNode = default;
        object rowValue = default;
        DocumentNode columnNode = default;
        int styleCode = default;
        DocumentNode referenceStyleNode = default;
        int textKey = 1;
        row = 0;
        column = 0;
        rowNode = (DocumentNode)node.Children()[0];
        rowValue = ResolveValue(rowNode, cell);
        rowValue = FormulaHelper.ParseNumericText(rowValue, Context.Document().IsDate1904());
        if (rowValue is ErrorValue2)
        {
            return rowValue;
        }
        // Fractions are truncated toward zero by the int cast. For example, 2.9 becomes row 2,
        // while 0.5 becomes 0 and is then rejected by the check below.
        row = (int)ValueConverter.ToDouble(rowValue);
        if (row < 1)
        {
            return ErrorValue2.Value;
        }
        columnNode = (DocumentNode)node.Children()[1];
        columnValue = ResolveValue(columnNode, cell);
        columnValue = FormulaHelper.ParseNumericText(columnValue, Context.Document().IsDate1904());
        if (columnValue is ErrorValue2)
        {
            return columnValue;
        }
        column = (int)ValueConverter.ToDouble(columnValue);
        if (column < 1)
        {
            return ErrorValue2.Value;
        }
        // Both numbers are one-based up to here. They are made zero-based just before
        // FormatCellAddress is called, so row 1, column 1 is passed as (0, 0).
        row--;
        column--;
        // With no style argument, both the row and the column are treated as absolute.
        absoluteRow = true;
        absoluteColumn = true;
        if (node.Children().Count > 2)
        {
            styleNode = (DocumentNode)node.Children()[2];
            style = ResolveValue(styleNode, cell);
            // ParseNumericText is skipped, and style defaults to 1, only when the resolved style
            // is null and the node's first payload byte equals 22.
            if (style != null || styleNode.Payload()[0] != 22)
            {
                style = FormulaHelper.ParseNumericText(style, Context.Document().IsDate1904());
            }
            else
            {
                style = 1d;
            }
            if (style is ErrorValue2)
            {
                return style;
            }
            if (style != null)
            {
                styleCode = (int)ValueConverter.ToDouble(style);
                // Codes 1 to 4 and 5 to 8 behave in pairs: 1 or 5 keeps both parts absolute, 2 or
                // 6 makes the column relative, 3 or 7 makes the row relative, and 4 or 8 makes
                // both relative. Any other code gives the Value error.
                switch (styleCode)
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
        if (node.Children().Count > 3)
        {
            referenceStyleNode = (DocumentNode)node.Children()[3];
            ResolveValue(referenceStyleNode, cell);
        }
        // The sheet name stays null unless a fifth argument is present and resolves to non-null
        // text.
        sheetName = null;
        if (node.Children().Count > 4)
        {
            sheet = ResolveValue((DocumentNode)node.Children()[4], cell);
            if (sheet != null)
            {
                sheet = FormulaHelper.ToStringValue(sheet);
                if (sheet is ErrorValue2)
                {
                    return sheet;
                }
                sheetName = (string)sheet;
                // A name that passes IsValidNamedRange is wrapped with textKey's text on both
                // sides before it is prefixed to the address.
                if (sheetName != null && SpreadsheetUtilities.IsValidNamedRange(sheetName))
                {
                    sheetName = textKey + sheetName + textKey;
                }
            }
        }
        result = "";
        result = FormatDetector.FormatCellAddress(row, column);
        // The loop skips non-digit characters and inserts textKey's text before the first digit,
        // marking the row part. For example, "B3" becomes "B" + "1" + "3". If there is no digit,
        // the loop simply ends with no change.
        if (absoluteRow)
        {
            position = 0;
            while (position < result.Length)
            {
                if (result[position] < '0' || result[position] > '9')
                {
                    position++;
                    continue;
                }
                result = result.Insert(position, textKey.ToString());
                break;
            }
        }
        // The column marker is placed at index 0 after the row marker has been inserted, so the
        // earlier insert position is not shifted.
        if (absoluteColumn)
        {
            result = result.Insert(0, textKey.ToString());
        }
        // The sheet prefix is added last, so the markers inserted above apply only to the cell
        // part of the result.
        if (sheetName != null)
        {
            result = sheetName + textKey + result;
        }
        return result;
    }
}
