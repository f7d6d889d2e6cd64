using System;

internal partial class FormulaEvaluator7
{
    /// <summary>
    /// Returns a boxed double, or the ErrorValue2 produced by an argument or by a text literal, and
    /// throws CriteriaException for a bad argument count.
    /// </summary>
    private object Max(DocumentNode node, Cell cell)
    {
        // The 1–255 argument limit is checked before any argument is resolved, so a bad count
        // raises an exception that names the cell address instead of returning an error value.
        if (node.Children() == null || node.Children().Count == 0 || node.Children().Count > 255)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, "Formula Error" + cell.Context().aect().jvp() + "Formula Error" + cell.Address());
        }

        double result = 0d;
        // noValue lets the first counted number replace the placeholder 0 whatever its sign, so
        // MAX(-5,-2) gives -2 rather than 0.
        bool noValue = true;
        for (int index = 0; index < node.Children().Count; index++)
        {
            DocumentNode child = (DocumentNode)node.Children()[index];
            object value = ResolveValue(child, cell);
            // A null value adds nothing and leaves noValue unchanged.
            if (value == null)
                continue;
            // The error object is returned as it is, and the remaining arguments are never
            // resolved.
            if (value is ErrorValue2)
                return value;

            if (value is Array)
            {
                // An array is read as an array of row arrays. Null rows are skipped, and only
                // items that are already doubles count, so rows {{3,"x"},{7}} give 7.
                Array rows = (Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    Array row = (Array)rows.GetValue(rowIndex);
                    if (row == null)
                        continue;
                    for (int colIndex = 0; colIndex < row.Length; colIndex++)
                    {
                        object item = row.GetValue(colIndex);
                        if (!(item is double))
                            continue;
                        double number = (double)item;
                        if (noValue)
                        {
                            result = number;
                            noValue = false;
                        }
                        else if (number > result)
                        {
                            result = number;
                        }
                    }
                }
                // Moving on here keeps the array itself out of the scalar type switch below.
                continue;
            }

            // Scalars are handled by type code, and any type not listed here is ignored.
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    {
                        // A boolean with no payload is ignored, because the token check below
                        // needs its first byte.
                        if (child.Payload() == null)
                            break;
                        byte token = child.Payload()[0];
                        // comparison operators, boolean literals and function results
                        if ((token >= 9 && token <= 14) || token == 29 || token == 33 || token == 34)
                        {
                            // For the listed tokens TRUE counts as 1 and FALSE as 0: a result of
                            // -3 followed by TRUE gives 1, and a result of 2 followed by FALSE
                            // stays 2.
                            if ((bool)value)
                            {
                                if (result < 1d || noValue)
                                    result = 1d;
                            }
                            else if (result < 0d)
                            {
                                result = 0d;
                            }
                            // A FALSE seen first keeps the placeholder 0, which is its own value,
                            // so clearing noValue is enough.
                            if (noValue)
                                noValue = false;
                        }
                        // A boolean whose first payload byte is outside the listed tokens reaches
                        // this break without counting.
                        break;
                    }
                case TypeCode.Double:
                    {
                        double number = (double)value;
                        if (noValue)
                        {
                            result = number;
                            noValue = false;
                        }
                        else if (number > result)
                        {
                            result = number;
                        }
                        break;
                    }
                case TypeCode.DateTime:
                    {
                        // A date counts as the serial number that FormatDetector.ToSerialDate
                        // gives using the document's xip() value, so it compares with plain
                        // numbers on the same scale.
                        double number = (double)FormatDetector.ToSerialDate((DateTime)value, Context.Document().xip());
                        if (noValue)
                        {
                            result = number;
                            noValue = false;
                        }
                        else if (number > result)
                        {
                            result = number;
                        }
                        break;
                    }
                case TypeCode.String:
                    {
                        // a text literal argument
                        if (child.Payload() != null && child.Payload()[0] == 23)
                            return ErrorValue2.Value;
                        // Any other string, whether it has no payload or a different first byte,
                        // is skipped.
                        break;
                    }
            }
        }

        // If nothing counted, the result is 0, for example when every argument resolved to null or
        // to skipped text.
        if (noValue)
            return 0d;
        return result;
    }

    /// <summary>
    /// Works like Max with the comparisons reversed, and keeps the same argument limit, skip rules,
    /// early error return and 0 for no values.
    /// </summary>
    private object Min(DocumentNode node, Cell cell)
    {
        if (node.Children() == null || node.Children().Count == 0 || node.Children().Count > 255)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, "Formula Error" + cell.Context().aect().jvp() + "Formula Error" + cell.Address());
        }

        double result = 0d;
        // Without noValue the placeholder 0 would win, so MIN(4,9) would give 0 instead of 4.
        bool noValue = true;
        for (int index = 0; index < node.Children().Count; index++)
        {
            DocumentNode child = (DocumentNode)node.Children()[index];
            object value = ResolveValue(child, cell);
            if (value == null)
                continue;
            if (value is ErrorValue2)
                return value;

            if (value is Array)
            {
                Array rows = (Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    // Rows are handled as in Max: null rows are skipped and only double items
                    // count.
                    Array row = (Array)rows.GetValue(rowIndex);
                    if (row == null)
                        continue;
                    for (int colIndex = 0; colIndex < row.Length; colIndex++)
                    {
                        object item = row.GetValue(colIndex);
                        if (!(item is double))
                            continue;
                        double number = (double)item;
                        if (noValue)
                        {
                            result = number;
                            noValue = false;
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
                case TypeCode.Boolean:
                    {
                        if (child.Payload() == null)
                            break;
                        byte token = child.Payload()[0];
                        // comparison operators, boolean literals and function results
                        if ((token >= 9 && token <= 14) || token == 29 || token == 33 || token == 34)
                        {
                            // TRUE counts as 1 and FALSE as 0: a result of 5 followed by TRUE
                            // gives 1, FALSE lowers any positive result to 0, and a result of -2
                            // stays.
                            if ((bool)value)
                            {
                                // The noValue test matters here, because a first TRUE must replace
                                // the placeholder 0 even though 0 > 1 is false.
                                if (result > 1d || noValue)
                                    result = 1d;
                            }
                            else if (result > 0d)
                            {
                                result = 0d;
                            }
                            // A first FALSE leaves the placeholder 0 in place, which is already
                            // its value.
                            if (noValue)
                                noValue = false;
                        }
                        break;
                    }
                case TypeCode.Double:
                    {
                        double number = (double)value;
                        if (noValue)
                        {
                            result = number;
                            noValue = false;
                        }
                        else if (number < result)
                        {
                            result = number;
                        }
                        break;
                    }
                case TypeCode.DateTime:
                    {
                        // Dates are counted by serial number, the same way as in Max.
                        double number = (double)FormatDetector.ToSerialDate((DateTime)value, Context.Document().xip());
                        if (noValue)
                        {
                            result = number;
                            noValue = false;
                        }
                        else if (number < result)
                        {
                            result = number;
                        }
                        break;
                    }
                case TypeCode.String:
                    {
                        // a text literal argument
                        if (child.Payload() != null && child.Payload()[0] == 23)
                            return ErrorValue2.Value;
                        break;
                    }
            }
        }

        // No counted value gives 0, as in Max.
        if (noValue)
            return 0d;
        return result;
    }

    /// <summary>
    /// Unlike Max, every non-null argument counts after conversion, so a value that Max would skip
    /// either becomes a number or ends the call with an error.
    /// </summary>
    private object MaxConverted(DocumentNode node, Cell cell)
    {
        if (node.Children() == null || node.Children().Count == 0 || node.Children().Count > 255)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, "Formula Error" + cell.Context().aect().jvp() + "Formula Error" + cell.Address());
        }

        double result = 0d;
        bool noValue = true;
        for (int index = 0; index < node.Children().Count; index++)
        {
            DocumentNode child = (DocumentNode)node.Children()[index];
            object value = ResolveValue(child, cell);
            if (value == null)
                continue;
            if (value is ErrorValue2)
                return value;

            if (!(value is Array))
            {
                value = FormulaHelper.ToDoubleValue(value, Context.Document().xip());
                if (value is ErrorValue2)
                    return value;
                double number = (double)value;
                if (noValue)
                {
                    result = number;
                    noValue = false;
                }
                else if (number > result)
                {
                    result = number;
                }
                continue;
            }

            // Arrays are again read as rows, but every item is converted, text and booleans
            // included, and the first item that fails to convert ends the call with its error.
            Array rows = (Array)value;
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                Array row = (Array)rows.GetValue(rowIndex);
                if (row == null)
                    continue;
                for (int colIndex = 0; colIndex < row.Length; colIndex++)
                {
                    object item = row.GetValue(colIndex);
                    item = FormulaHelper.ToDoubleValue(item, Context.Document().xip());
                    if (item is ErrorValue2)
                        return item;
                    double number = (double)item;
                    if (noValue)
                    {
                        result = number;
                        noValue = false;
                    }
                    else if (number > result)
                    {
                        result = number;
                    }
                }
            }
        }

        // 0 is returned only when every argument resolved to null or every array held no items.
        if (noValue)
            return 0d;
        return result;
    }

    /// <summary>
    /// Mirrors MaxConverted with the comparisons reversed. Every scalar and every array item is
    /// converted, and the first conversion error is returned.
    /// </summary>
    private object MinConverted(DocumentNode node, Cell cell)
    {
        if (node.Children() == null || node.Children().Count == 0 || node.Children().Count > 255)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, "Formula Error" + cell.Context().aect().jvp() + "Formula Error" + cell.Address());
        }

        double result = 0d;
        bool noValue = true;
        for (int index = 0; index < node.Children().Count; index++)
        {
            DocumentNode child = (DocumentNode)node.Children()[index];
            object value = ResolveValue(child, cell);
            if (value == null)
                continue;
            if (value is ErrorValue2)
                return value;

            // Scalars take the same conversion path as in MaxConverted, and a conversion error is
            // returned before any comparison.
            if (!(value is Array))
            {
                value = FormulaHelper.ToDoubleValue(value, Context.Document().xip());
                if (value is ErrorValue2)
                    return value;
                double number = (double)value;
                if (noValue)
                {
                    result = number;
                    noValue = false;
                }
                else if (number < result)
                {
                    result = number;
                }
                continue;
            }

            Array rows = (Array)value;
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                Array row = (Array)rows.GetValue(rowIndex);
                if (row == null)
                    continue;
                for (int colIndex = 0; colIndex < row.Length; colIndex++)
                {
                    object item = row.GetValue(colIndex);
                    // Each array item is converted before it is compared, so a single
                    // unconvertible item makes the result that item's error rather than a minimum.
                    item = FormulaHelper.ToDoubleValue(item, Context.Document().xip());
                    if (item is ErrorValue2)
                        return item;
                    double number = (double)item;
                    if (noValue)
                    {
                        result = number;
                        noValue = false;
                    }
                    else if (number < result)
                    {
                        result = number;
                    }
                }
            }
        }

        // No counted value gives 0, which matches the other three methods.
        if (noValue)
            return 0d;
        return result;
    }
}
