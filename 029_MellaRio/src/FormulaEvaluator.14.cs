internal partial class FormulaEvaluator {
    /// <summary>
    /// Computes a remainder whose sign follows the divisor, as spreadsheet MOD does, rather than
    /// the dividend as C# % does. Both arguments are evaluated before either is checked, so the
    /// divisor's null case wins over the number's.
    /// </summary>
    private object EvaluateMod(FormulaNode2 node, Cell3 cell) {
        object number = default, divisor = default;
        double numberValue = default, divisorValue = default, remainder = default;
        FormulaNode2 argument;
        if (node.pdj() == null) {
            throw new RecordException(ErrorCode.InvalidArgumentCount, "ko" + cell.Workbook2().aead().jsx() + "ko" + cell.Address());
        }
        if (node.pdj().Count == 2) {
            argument = (FormulaNode2)node.pdj()[0];
            number = Evaluate(argument, cell);
            argument = (FormulaNode2)node.pdj()[1];
            divisor = Evaluate(argument, cell);
            // An empty divisor counts as zero, so this gives a divide-by-zero error even when the
            // number is empty too.
            if (divisor == null) {
                return ErrorValue2.Div0;
            }
            if (number == null) {
                return 0d;
            }
            // Both operands go through the book-aware conversion before the type checks below.
            // Anything that does not come out as a double, such as an error value, is passed
            // straight back to the caller.
            number = CellValueHelpers.FormatCellText(number, Context.BookModel().xga());
            divisor = CellValueHelpers.FormatCellText(divisor, Context.BookModel().xga());
            if (!(number is double)) {
                return number;
            }
            if (!(divisor is double)) {
                return divisor;
            }
            numberValue = (double)number;
            divisorValue = (double)divisor;
            // A divisor whose magnitude is below double.Epsilon counts as zero and gives a
            // divide-by-zero error instead of a NaN from %.
            if (System.Math.Abs(divisorValue) < double.Epsilon) {
                return ErrorValue2.Div0;
            }
            // A number this close to zero skips the % step and yields 0.
            if (!(System.Math.Abs(numberValue) < double.Epsilon)) {
                remainder = numberValue % divisorValue;
                // C# % keeps the dividend's sign, so a non-zero remainder with mixed signs is
                // shifted by one divisor. For -7 and 3, -7 % 3 is -1, and -1 + 3 gives 2. For 7
                // and -3, 1 + (-3) gives -2. A remainder of exactly 0 is left alone.
                if (remainder != 0d && System.Math.Sign(numberValue) != System.Math.Sign(divisorValue)) {
                    remainder += divisorValue;
                }
                return remainder;
            }
            return 0d;
        }
        // Reached when the argument count is anything other than two.
        throw new RecordException(ErrorCode.InvalidArgumentCount, "ko" + cell.Workbook2().aead().jsx() + "ko" + cell.Address());
    }
    /// <summary>
    /// Rounds the number to the nearest multiple of the second argument. Each argument is converted
    /// and checked for an error value right after it is evaluated, so an error in the number is
    /// returned without the second argument ever being evaluated.
    /// </summary>
    private object EvaluateMultipleRound(FormulaNode2 node, Cell3 cell) {
        object number = default, multiple = default;
        double numberValue = default, multipleValue = default;
        FormulaNode2 argument;
        int factor;
        if (node.pdj() == null) {
            throw new RecordException(ErrorCode.InvalidArgumentCount, "ko" + cell.Workbook2().aead().jsx() + "ko" + cell.Address());
        }
        if (node.pdj().Count == 2) {
            argument = (FormulaNode2)node.pdj()[0];
            number = Evaluate(argument, cell);
            number = CellValueHelpers.FormatCellText(number, Context.BookModel().xga());
            if (number is ErrorValue2) {
                return number;
            }
            argument = (FormulaNode2)node.pdj()[1];
            multiple = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context.BookModel().xga());
            if (multiple is ErrorValue2) {
                return multiple;
            }
            // Both values are cast straight to double at this point.
            numberValue = (double)number;
            multipleValue = (double)multiple;
            // A zero number gives 0 before the sign test. A zero multiple gives 0 further down,
            // without any division.
            if (numberValue == 0d) {
                return 0d;
            }
            if (multipleValue != 0d) {
                // A positive product means both have the same sign. Opposite signs give a number
                // error.
                if (numberValue * multipleValue < 0d) {
                    return ErrorValue2.Num;
                }
                // The quotient is always positive here, so adding 0.5 and truncating with the int
                // cast rounds half up. For 7 and 3, 2.333 + 0.5 truncates to 2, giving 6. For 8
                // and 3, 2.667 + 0.5 truncates to 3, giving 9. For -7 and -3, the quotient is the
                // same 2.333, giving -6.
                factor = (int)(numberValue / multipleValue + 0.5);
                return multipleValue * factor;
            }
            return 0d;
        }
        throw new RecordException(ErrorCode.InvalidArgumentCount, "ko" + cell.Workbook2().aead().jsx() + "ko" + cell.Address());
    }
    /// <summary>
    /// Each call builds a new ObjectGraphCopier around this evaluator and its Context and returns
    /// whatever its ygd gives for the node and cell.
    /// </summary>
    private object EvaluateDelegated(FormulaNode2 node, Cell3 cell) {
        ObjectGraphCopier copier = new ObjectGraphCopier(this, Context);
        return copier.ygd(node, cell);
    }
    /// <summary>
    /// Returns a text length for exactly one argument. When byteMode is false, this is the
    /// character count of the value's string form. When byteMode is true, the value comes from
    /// TextFunctions.ajrs. An empty argument gives 0, and an error value is returned unchanged.
    /// </summary>
    private object EvaluateArrayValues(FormulaNode2 node, Cell3 cell, bool byteMode) {
        object value = default;
        System.Array rows = default;
        object[][] results = default;
        int rowIndex = default;
        System.Array row = default;
        int columnIndex = default;
        string text = default;
        if (node.pdj() != null) {
            if (node.pdj().Count == 1) {
                value = Evaluate((FormulaNode2)node.pdj()[0], cell);
                if (value != null) {
                    if (value is ErrorValue2) {
                        return value;
                    }
                    // An array result is mapped element by element into a jagged array of the same
                    // shape. Each element of the outer array is cast to an inner array. A null row
                    // leaves its slot in results null, and a null cell becomes 0.
                    if (value is System.Array) {
                        rows = (System.Array)value;
                        results = new object[rows.Length][];
                        for (rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
                            row = (System.Array)rows.GetValue(rowIndex);
                            if (row != null) {
                                results[rowIndex] = new object[row.Length];
                                for (columnIndex = 0; columnIndex < row.Length; columnIndex++) {
                                    value = row.GetValue(columnIndex);
                                    if (value != null) {
                                        if (!byteMode) {
                                            results[rowIndex][columnIndex] = (double)value.ToString().Length;
                                        } else {
                                            results[rowIndex][columnIndex] = (double)TextFunctions.ajrs(value.ToString());
                                        }
                                    } else {
                                        results[rowIndex][columnIndex] = 0d;
                                    }
                                }
                            }
                        }
                        return results;
                    }
                    // A date is first turned into a number through DateConverter.asia with the
                    // book's setting. The length is then taken of that value's string form, not of
                    // a formatted date.
                    if (value is System.DateTime) {
                        value = DateConverter.asia((System.DateTime)value, Context.BookModel().xga());
                    }
                    text = value.ToString();
                    if (!byteMode) {
                        return (double)text.Length;
                    }
                    return (double)TextFunctions.ajrs(text);
                }
                return 0d;
            }
        }
        // Thrown when the argument list is missing or does not hold exactly one argument.
        throw new RecordException(ErrorCode.InvalidArgumentCount, "F0" + cell.Workbook2().aead().jsx() + "F0" + cell.Address());
    }
    /// <summary>
    /// With one argument, returns the first character, or "" for empty text. With two, it returns
    /// the first length characters, for example "hello" with 3 gives "hel". Array arguments are
    /// reduced by CellValueHelpers.ToStringFromArray before use.
    /// </summary>
    private object EvaluateLeft(FormulaNode2 node, Cell3 cell, bool byteMode) {
        int count = default;
        object value = default;
        string text = default;
        object textValue = default, lengthValue = default;
        string source = default;
        int length = default;
        if (node.pdj() != null) {
            count = node.pdj().Count;
            if (count == 1) {
                value = Evaluate((FormulaNode2)node.pdj()[0], cell);
                value = CellValueHelpers.ToStringFromArray(value);
                if (value is ErrorValue2) {
                    return value;
                }
                text = value.ToString();
                if (!byteMode) {
                    if (text.Length <= 0) {
                        return "";
                    }
                    return text.Substring(0, 1);
                }
                // In byte mode the whole result comes from TextFunctions.ajrt, both here and in
                // the two-argument case.
                return TextFunctions.ajrt(text);
            }
            if (count == 2) {
                textValue = Evaluate((FormulaNode2)node.pdj()[0], cell);
                textValue = CellValueHelpers.ToStringFromArray(textValue);
                if (textValue is ErrorValue2) {
                    return textValue;
                }
                lengthValue = Evaluate((FormulaNode2)node.pdj()[1], cell);
                lengthValue = CellValueHelpers.FormatCellText(lengthValue, Context.BookModel().xga());
                if (lengthValue is ErrorValue2) {
                    return lengthValue;
                }
                source = textValue.ToString();
                // The length is truncated by the int cast, so 2.9 acts as 2.
                length = (int)ValueConverter2.ToDouble(lengthValue);
                // The byte-mode call happens before the negative-length check, so a negative
                // length reaches TextFunctions.ajrt unchanged.
                if (byteMode) {
                    return TextFunctions.ajrt(source, length);
                }
                if (length < 0) {
                    return ErrorValue2.Value;
                }
                // A length at or beyond the text length returns the whole text instead of letting
                // Substring throw.
                if (length >= source.Length) {
                    return source;
                }
                return source.Substring(0, length);
            }
        }
        throw new RecordException(ErrorCode.InvalidArgumentCount, "RIGHT()" + cell.Workbook2().aead().jsx() + "RIGHT()" + cell.Address());
    }
    /// <summary>
    /// Mirrors EvaluateLeft but takes characters from the end. Byte mode goes through
    /// TextFunctions.ajrr instead.
    /// </summary>
    private object EvaluateRight(FormulaNode2 node, Cell3 cell, bool byteMode) {
        int count = default;
        object value = default;
        string text = default;
        object textValue = default;
        string source = default;
        object lengthValue = default;
        int length = default;
        if (node.pdj() != null) {
            count = node.pdj().Count;
            if (count == 1) {
                value = Evaluate((FormulaNode2)node.pdj()[0], cell);
                value = CellValueHelpers.ToStringFromArray(value);
                if (value is ErrorValue2) {
                    return value;
                }
                text = value.ToString();
                if (!byteMode) {
                    if (text.Length <= 0) {
                        return "";
                    }
                    // The single-argument form returns the last character only.
                    return text.Substring(text.Length - 1, 1);
                }
                return TextFunctions.ajrr(text);
            }
            if (count == 2) {
                textValue = Evaluate((FormulaNode2)node.pdj()[0], cell);
                textValue = CellValueHelpers.ToStringFromArray(textValue);
                if (textValue is ErrorValue2) {
                    return textValue;
                }
                source = (string)textValue;
                lengthValue = Evaluate((FormulaNode2)node.pdj()[1], cell);
                lengthValue = CellValueHelpers.FormatCellText(lengthValue, Context.BookModel().xga());
                if (lengthValue is ErrorValue2) {
                    return lengthValue;
                }
                // The length is truncated toward zero by the cast, the same way as in
                // EvaluateLeft.
                length = (int)ValueConverter2.ToDouble(lengthValue);
                if (byteMode) {
                    return TextFunctions.ajrr(source, length);
                }
                if (length < 0) {
                    return ErrorValue2.Value;
                }
                if (length >= source.Length) {
                    return source;
                }
                // The start index counts back from the end. For "hello" with 2, Substring(3, 2)
                // gives "lo".
                return source.Substring(source.Length - length, length);
            }
        }
        throw new RecordException(ErrorCode.InvalidArgumentCount, "RIGHT()" + cell.Workbook2().aead().jsx() + "RIGHT()" + cell.Address());
    }
    /// <summary>
    /// Extracts a substring from a 1-based start position. All three arguments are evaluated before
    /// any check. An empty start or length gives a value error, while an empty text gives "".
    /// </summary>
    private object EvaluateMid(FormulaNode2 node, Cell3 cell, bool byteMode) {
        object value = default, startValue = default, lengthValue = default;
        string text = default;
        System.Array values = default;
        int start = default, length = default;
        System.TypeCode typeCode = default;
        if (node.pdj() != null) {
            if (node.pdj().Count == 3) {
                value = Evaluate((FormulaNode2)node.pdj()[0], cell);
                startValue = Evaluate((FormulaNode2)node.pdj()[1], cell);
                lengthValue = Evaluate((FormulaNode2)node.pdj()[2], cell);
                if (startValue == null) {
                    return ErrorValue2.Value;
                }
                if (lengthValue == null) {
                    return ErrorValue2.Value;
                }
                if (value == null) {
                    return "";
                }
                if (value is ErrorValue2) {
                    return value;
                }
                // Booleans are turned into text through RecordTableEnumerator.b instead of
                // ToString.
                typeCode = System.Type.GetTypeCode(value.GetType());
                if (typeCode == System.TypeCode.Boolean) {
                    if (!(bool)value) {
                        text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
                    } else {
                        text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
                    }
                } else if (value is System.Array) {
                    values = (System.Array)value;
                    if (values.Length > 1) {
                        return ErrorValue2.Value;
                    }
                    values = (System.Array)values.GetValue(0);
                    if (values.Length > 1) {
                        return ErrorValue2.Value;
                    }
                    value = values.GetValue(0);
                    if (value == null) {
                        return "";
                    }
                    if (value is bool) {
                        if (!(bool)value) {
                            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
                        } else {
                            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
                        }
                    } else {
                        text = value.ToString();
                    }
                } else {
                    text = value.ToString();
                }
                // Start and length must each convert to a double. Otherwise the converted value,
                // such as an error, is returned.
                startValue = CellValueHelpers.FormatCellText(startValue, Context.BookModel().xga());
                if (!(startValue is double)) {
                    return startValue;
                }
                // This converts the 1-based start to a 0-based index, so a start of 1 becomes 0. A
                // start of 0 or below becomes negative and is rejected.
                start = (int)ValueConverter2.ToDouble(startValue) - 1;
                if (start < 0) {
                    return ErrorValue2.Value;
                }
                lengthValue = CellValueHelpers.FormatCellText(lengthValue, Context.BookModel().xga());
                if (!(lengthValue is double)) {
                    return lengthValue;
                }
                // The length is truncated by the cast, and a negative length gives a value error.
                length = (int)ValueConverter2.ToDouble(lengthValue);
                if (length < 0) {
                    return ErrorValue2.Value;
                }
                if (byteMode) {
                    // The byte-mode helper is given the start converted back to 1-based.
                    return TextFunctions.ajrr(text, start + 1, length);
                }
                // A start past the end of the text gives "".
                if (start >= text.Length) {
                    return "";
                }
                // A length that runs past the end returns the rest of the text. For "abc" with
                // start 2 and length 10, the index is 1, so the result is "bc". Within range,
                // "spreadsheet" with start 3 and length 4 gives "read".
                if (length + start > text.Length) {
                    return text.Substring(start);
                }
                return text.Substring(start, length);
            }
        }
        // Thrown when the argument list is missing or does not hold exactly three arguments.
        throw new RecordException(ErrorCode.InvalidArgumentCount, "MID()" + cell.Workbook2().aead().jsx() + "MID()" + cell.Address());
    }
}
