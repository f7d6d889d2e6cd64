internal partial class FormulaEvaluator7
{
    /// <summary>
    /// Computes a floored remainder from exactly two arguments. Both arguments are resolved before
    /// anything is checked. The checks then run in a fixed order: a null divisor, a null dividend,
    /// numeric parsing, a zero divisor and a zero dividend. The result is a remainder whose sign
    /// follows the divisor.
    /// </summary>
    private object EvaluateMod(DocumentNode node, Cell cell)
    {
        object dividend;
        object divisor;
        double dividendValue;
        double divisorValue;
        double remainder;
        DocumentNode child;
        // A missing child list and a wrong argument count both throw WrongArgumentCount. The
        // message includes the worksheet name and the cell address, so the failing formula can be
        // located.
        if (node.Children() == null)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("\v_ث\'Ð", 8) + cell.Context().Worksheet().Name() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("\v_ث\'Ð", 8) + cell.Address());
        }
        if (node.Children().Count == 2)
        {
            child = (DocumentNode)node.Children()[0];
            dividend = ResolveValue(child, cell);
            child = (DocumentNode)node.Children()[1];
            divisor = ResolveValue(child, cell);
        }
        else
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("\v_ث\'Ð", 8) + cell.Context().Worksheet().Name() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("\v_ث\'Ð", 8) + cell.Address());
        }
        // The divisor is checked first, so a null divisor returns DivisionByZero whatever the
        // dividend holds, even an error value.
        if (divisor == null)
        {
            return ErrorValue2.DivisionByZero;
        }
        if (dividend == null)
        {
            return 0.0;
        }
        // Both values are parsed with the document's 1904 date flag. The dividend is tested first,
        // so when both fail to become doubles, the dividend's result (for example an error value)
        // is the one returned.
        dividend = FormulaHelper.ParseNumericText(dividend, Context.Document().IsDate1904());
        divisor = FormulaHelper.ParseNumericText(divisor, Context.Document().IsDate1904());
        if (!(dividend is double))
        {
            return dividend;
        }
        if (!(divisor is double))
        {
            return divisor;
        }

        dividendValue = (double)dividend;
        divisorValue = (double)divisor;
        // double.Epsilon is the smallest positive double, so this test is true only for zero or
        // negative zero. Any tiny nonzero divisor still divides.
        if (System.Math.Abs(divisorValue) < double.Epsilon)
        {
            return ErrorValue2.DivisionByZero;
        }
        else if (System.Math.Abs(dividendValue) < double.Epsilon)
        {
            return 0.0;
        }
        // The C# % operator gives the dividend's sign. For -7 and 3 it gives -1; the signs differ,
        // so 3 is added to give 2. For 7 and -3 it gives 1, plus -3 gives -2. A zero remainder is
        // left as it is.
        remainder = dividendValue % divisorValue;
        if (remainder != 0 && System.Math.Sign(dividendValue) != System.Math.Sign(divisorValue))
        {
            remainder += divisorValue;
        }
        return remainder;
    }
    /// <summary>
    /// Rounds a number to the nearest multiple of a second number. Each argument is parsed as
    /// numeric text, and an error value is returned at once, before the next argument is resolved.
    /// A zero number or a zero multiple gives 0, and opposite signs give the Number error.
    /// </summary>
    private object EvaluateMultipleRound(DocumentNode node, Cell cell)
    {
        object number, multiple;
        double numberValue, multipleValue;
        DocumentNode child;
        int multiples;
        if (node.Children() == null)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("0\x07ص@", 19) + cell.Context().Worksheet().Name() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("0\x07ص@", 19) + cell.Address());
        }
        if (node.Children().Count == 2)
        {
            child = (DocumentNode)node.Children()[0];
            number = ResolveValue(child, cell);
            number = FormulaHelper.ParseNumericText(number, Context.Document().IsDate1904());
            if (number is ErrorValue2)
                return number;
            child = (DocumentNode)node.Children()[1];
            multiple = FormulaHelper.ParseNumericText(ResolveValue(child, cell), Context.Document().IsDate1904());
            if (multiple is ErrorValue2)
                return multiple;
        }
        else
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("0\x07ص@", 19) + cell.Context().Worksheet().Name() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("0\x07ص@", 19) + cell.Address());
        }
        numberValue = (double)number;
        multipleValue = (double)multiple;
        if (numberValue == 0d)
            return 0.0;
        else
        {
            if (multipleValue == 0)
                return 0.0;
            else
            {
                // Past this check the quotient is positive, so adding 0.5 and truncating rounds
                // halves up. For 10 and 3: 3.333 + 0.5 truncates to 3, giving 9. For 7.5 and 5:
                // 1.5 + 0.5 gives 2, giving 10. For -10 and -3 the quotient is also 3.333, giving
                // -9.
                if (numberValue * multipleValue < 0)
                    return ErrorValue2.Number;
                else
                {
                    multiples = (int)(numberValue / multipleValue + 0.5);
                    return multipleValue * multiples;
                }
            }
        }
    }
    /// <summary>
    /// Hands the whole call to a new RangeLookupEvaluator, built from this evaluator and the shared
    /// Context. A fresh instance is created on every call.
    /// </summary>
    private object EvaluateByReference(DocumentNode node, Cell cell)
    {
        RangeLookupEvaluator evaluator = new RangeLookupEvaluator(this, Context);
        return evaluator.Evaluate(node, cell);
    }
    /// <summary>
    /// Returns the length of one argument: a byte length from DoubleByteText.ByteLength when
    /// byteMode is set, otherwise a character count. A null argument gives 0, and an error value is
    /// passed through. An array argument is treated as an array of row arrays and gives back a
    /// jagged array of lengths with the same shape.
    /// </summary>
    private object EvaluateArrayArgument(DocumentNode node, Cell cell, bool byteMode)
    {
        object value;
        System.Array rows;
        object[][] result;
        int rowIndex;
        System.Array row;
        int columnIndex;
        string text;
        if (node.Children() == null)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("E\x02", 8) + cell.Context().Worksheet().Name() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("E\x02", 8) + cell.Address());
        }
        if (node.Children().Count == 1)
        {
            value = ResolveValue((DocumentNode)node.Children()[0], cell);
            if (value == null)
                return 0.0;
            if (value is ErrorValue2)
                return value;
            if (value is System.Array)
            {
                rows = (System.Array)value;
                result = new object[rows.Length][];
                for (rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    row = (System.Array)rows.GetValue(rowIndex);
                    // A null row is skipped and its slot in the result stays null, so the result
                    // keeps the input's row count.
                    if (row == null)
                        continue;
                    result[rowIndex] = new object[row.Length];
                    for (columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        value = row.GetValue(columnIndex);
                        // An empty cell counts as length 0 rather than the length of any text.
                        if (value == null)
                            result[rowIndex][columnIndex] = 0.0;
                        else if (byteMode)
                            result[rowIndex][columnIndex] = (double)DoubleByteText.ByteLength(value.ToString());
                        else
                            result[rowIndex][columnIndex] = (double)value.ToString().Length;
                    }
                }
                return result;
            }
            else
            {
                // A date is first turned into its serial number under the document's 1904 setting.
                // Its length is then the length of that number's text, not of a formatted date.
                if (value is System.DateTime)
                {
                    value = FormatDetector.ToSerialDate((System.DateTime)value, Context.Document().IsDate1904());
                }
                text = value.ToString();
                if (byteMode)
                    return (double)DoubleByteText.ByteLength(text);
                else
                    return (double)text.Length;
            }
        }
        else
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("E\x02", 8) + cell.Context().Worksheet().Name() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("E\x02", 8) + cell.Address());
        }
    }
    /// <summary>
    /// Extracts leading text. With one argument it returns the first character, or "" for empty
    /// text. With two arguments it takes a count of characters, or of bytes when byteMode is set.
    /// The text argument is converted and checked before the count is resolved, so an error in the
    /// text means the count is never evaluated.
    /// </summary>
    private object EvaluateLeft(DocumentNode node, Cell cell, bool byteMode)
    {
        int argumentCount;
        object value;
        string text = "";
        object textValue;
        object lengthValue;
        string source;
        int length;
        if (node.Children() == null)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("\x13", 5) + cell.Context().Worksheet().Name() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("\x13", 5) + cell.Address());
        }
        argumentCount = node.Children().Count;
        if (argumentCount == 1)
        {
            value = ResolveValue((DocumentNode)node.Children()[0], cell);
            value = FormulaHelper.ToStringValue(value);
            if (value is ErrorValue2)
            {
                return value;
            }
            text = value.ToString();
            // In byteMode the single-argument form goes straight to DoubleByteText.LeftByte and
            // skips the empty-text check below.
            if (byteMode)
            {
                return DoubleByteText.LeftByte(text);
            }
            if (text.Length > 0)
                return text.Substring(0, 1);
            else
                return "";
        }
        else if (argumentCount == 2)
        {
            textValue = ResolveValue((DocumentNode)node.Children()[0], cell);
            textValue = FormulaHelper.ToStringValue(textValue);
            if (textValue is ErrorValue2)
            {
                return textValue;
            }
            lengthValue = ResolveValue((DocumentNode)node.Children()[1], cell);
            lengthValue = FormulaHelper.ParseNumericText(lengthValue, Context.Document().IsDate1904());
            if (lengthValue is ErrorValue2)
            {
                return lengthValue;
            }
            source = textValue.ToString();
            // The cast truncates toward zero, so 2.9 becomes 2 and -0.5 becomes 0. A count of 0
            // returns "".
            length = (int)ValueConverter.ToDouble(lengthValue);
            // In byteMode the count goes to DoubleByteText.LeftBytes before the negative check, so
            // that helper decides how negative counts behave.
            if (byteMode)
            {
                return DoubleByteText.LeftBytes(source, length);
            }
            if (length < 0)
                return ErrorValue2.Value;
            // A count at or past the text length returns the whole text. For example, "spread"
            // with 3 gives "spr", and with 10 it gives "spread".
            if (length >= source.Length)
                return source;
            else
                return source.Substring(0, length);
        }
        else
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("\x13", 5) + cell.Context().Worksheet().Name() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("\x13", 5) + cell.Address());
        }
    }
    /// <summary>
    /// Works like EvaluateLeft but takes characters from the end of the text. It follows the same
    /// argument order, error pass-through and byteMode delegation, here to RightByte and
    /// RightBytes.
    /// </summary>
    private object EvaluateRight(DocumentNode node, Cell cell, bool byteMode)
    {
        int argumentCount;
        object value;
        string text = "";
        object textValue;
        string source;
        object lengthValue;
        int length;
        if (node.Children() == null)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("N'Ҍn", 19) + cell.Context().Worksheet().Name() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("N'Ҍn", 19) + cell.Address());
        }
        argumentCount = node.Children().Count;
        if (argumentCount == 1)
        {
            value = ResolveValue((DocumentNode)node.Children()[0], cell);
            value = FormulaHelper.ToStringValue(value);
            if (value is ErrorValue2)
            {
                return value;
            }
            text = value.ToString();
            if (byteMode)
                return DoubleByteText.RightByte(text);
            // For one argument the last character is taken as Substring(Length - 1, 1), and empty
            // text gives "".
            if (text.Length > 0)
                return text.Substring(text.Length - 1, 1);
            else
                return "";
        }
        else if (argumentCount == 2)
        {
            textValue = ResolveValue((DocumentNode)node.Children()[0], cell);
            textValue = FormulaHelper.ToStringValue(textValue);
            if (textValue is ErrorValue2)
            {
                return textValue;
            }
            source = (string)textValue;
            lengthValue = ResolveValue((DocumentNode)node.Children()[1], cell);
            lengthValue = FormulaHelper.ParseNumericText(lengthValue, Context.Document().IsDate1904());
            if (lengthValue is ErrorValue2)
            {
                return lengthValue;
            }
            length = (int)ValueConverter.ToDouble(lengthValue);
            if (byteMode)
                return DoubleByteText.RightBytes(source, length);
            if (length < 0)
                return ErrorValue2.Value;
            // The start offset is Length - count. For "sheet" with 2 that is Substring(3, 2),
            // which gives "et".
            if (length >= source.Length)
                return source;
            else
                return source.Substring(source.Length - length, length);
        }
        else
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("N'Ҍn", 19) + cell.Context().Worksheet().Name() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("N'Ҍn", 19) + cell.Address());
        }
    }
    /// <summary>
    /// Extracts a substring from three arguments: the text, a 1-based start position and a count.
    /// All three are resolved before any checks. A null start or count gives the Value error before
    /// the text is examined, while null text gives "".
    /// </summary>
    private object EvaluateMid(DocumentNode node, Cell cell, bool byteMode)
    {
        object value;
        object start;
        object count;
        string text;
        System.Array array;
        int startIndex;
        int length;
        System.TypeCode typeCode;
        if (node.Children() == null)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("+ح \n", 3) + cell.Context().Worksheet().Name() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("+ح \n", 3) + cell.Address());
        }
        else if (node.Children().Count == 3)
        {
            value = ResolveValue((DocumentNode)node.Children()[0], cell);
            start = ResolveValue((DocumentNode)node.Children()[1], cell);
            count = ResolveValue((DocumentNode)node.Children()[2], cell);
        }
        else
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("+ح \n", 3) + cell.Context().Worksheet().Name() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("+ح \n", 3) + cell.Address());
        }

        if (start == null)
            return ErrorValue2.Value;
        if (count == null)
            return ErrorValue2.Value;
        if (value == null)
            return "";

        // An error in the text argument is returned before the start and count are parsed, so it
        // takes precedence over errors in those arguments.
        if (value is ErrorValue2)
        {
            return value;
        }
        typeCode = System.Type.GetTypeCode(value.GetType());
        // Boolean text is produced through RecordTableEnumerator.GetString rather than through
        // bool.ToString.
        if (typeCode == System.TypeCode.Boolean)
        {
            if ((bool)value)
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("()", 3);
            }
            else
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("()", 3);
            }
        }
        else if (value is System.Array)
        {
            array = (System.Array)value;
            // Only an array with a single row holding a single value is accepted. A 1x2 or 2x1
            // array gives the Value error, and a null single value gives "".
            if (array.Length > 1)
            {
                return ErrorValue2.Value;
            }
            array = (System.Array)array.GetValue(0);
            if (array.Length > 1)
            {
                return ErrorValue2.Value;
            }
            value = array.GetValue(0);
            if (value == null)
                return "";
            text = value.ToString();
        }
        else
        {
            text = value.ToString();
        }

        // The start is parsed and checked before the count, so a non-numeric or error start is
        // returned even when the count is also bad.
        start = FormulaHelper.ParseNumericText(start, Context.Document().IsDate1904());
        if (!(start is double))
            return start;
        // The 1-based start becomes a 0-based index. A start of 1 gives index 0. A start of 0, or
        // a fraction such as 0.5 (which truncates to 0), gives -1 and the Value error.
        startIndex = (int)ValueConverter.ToDouble(start) - 1;
        if (startIndex < 0)
            return ErrorValue2.Value;
        count = FormulaHelper.ParseNumericText(count, Context.Document().IsDate1904());
        if (!(count is double))
            return count;
        length = (int)ValueConverter.ToDouble(count);
        // A count of 0 passes this check and yields "", and only a negative truncated count is
        // rejected.
        if (length < 0)
            return ErrorValue2.Value;

        if (byteMode)
        {
            // DoubleByteText.MidBytes is given a 1-based position, so the 0-based index is
            // converted back by adding 1.
            return DoubleByteText.MidBytes(text, startIndex + 1, length);
        }
        else
        {
            // Character mode clamps instead of failing. With "abcdef", start 3 and count 2, the
            // index is 2 and the result is "cd". Start 5 with count 10 overruns the end and
            // returns "ef". Start 7 is past the end and returns "".
            if (startIndex >= text.Length)
                return "";
            else if (length + startIndex > text.Length)
                return text.Substring(startIndex);
            else
                return text.Substring(startIndex, length);
        }
    }
}
