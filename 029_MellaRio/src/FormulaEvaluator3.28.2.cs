internal partial class FormulaEvaluator3 {
    /// <summary>
    /// Tan requires exactly one child node in pdj(). Otherwise it throws a RecordException with
    /// WrongArgumentCount, whose message joins the b(...) text, the value from
    /// cell.Workbook2().aead().jsx() and cell.Address(). The argument is evaluated against the same
    /// cell and passed through FormatCellText with the book model's xga() value. Any result that is
    /// not a double, an ErrorValue2 included, is returned unchanged, so errors reach the caller.
    /// Math.Tan takes its input in radians.
    /// </summary>
    private object Tan(FormulaNode2 node, Cell3 cell) {
        int stringKey = 4;
        if (node.pdj().Count != 1) {
            throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context2.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        return System.Math.Tan((double)value);
    }
    /// <summary>
    /// Tanh follows the same one-argument path as Tan. Math.Tanh stays between -1 and 1 for every
    /// finite double, so no range check is needed.
    /// </summary>
    private object Tanh(FormulaNode2 node, Cell3 cell) {
        int stringKey = 1;
        if (node.pdj().Count != 1) {
            throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context2.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        return System.Math.Tanh((double)value);
    }
    /// <summary>
    /// Asinh follows the same one-argument path as Tan, and only a double reaches the formula
    /// below.
    /// </summary>
    private object Asinh(FormulaNode2 node, Cell3 cell) {
        int stringKey = 7;
        if (node.pdj().Count != 1) {
            throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context2.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        double number = (double)value;
        // asinh is computed as ln(x + sqrt(x*x + 1)), which is defined for every real x, so there
        // is no domain check; for example, x = 0 gives ln(1) = 0.
        return System.Math.Log(number + System.Math.Sqrt(number * number + 1d));
    }
    private object Acosh(FormulaNode2 node, Cell3 cell) {
        int stringKey = 12;
        if (node.pdj().Count != 1) {
            throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context2.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        double number = (double)value;
        // acosh is defined only for x >= 1. Smaller inputs return ErrorValue2.Num before the
        // square root of a negative number would yield NaN.
        if (number < 1d) {
            return ErrorValue2.Num;
        }
        // For example, x = 1 gives ln(1 + 0) = 0, and x = 2 gives ln(2 + sqrt 3), about 1.317.
        return System.Math.Log(number + System.Math.Sqrt(number * number - 1d));
    }
    private object Atanh(FormulaNode2 node, Cell3 cell) {
        int stringKey = 12;
        if (node.pdj().Count != 1) {
            throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context2.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        double number = (double)value;
        // Both endpoints are excluded: at x = 1 the quotient below divides by zero, and at x = -1
        // it takes the log of zero.
        if (number <= -1d || number >= 1d) {
            return ErrorValue2.Num;
        }
        // For example, x = 0.5 gives ln(1.5 / 0.5) / 2 = ln 3 / 2, about 0.549.
        return System.Math.Log((1d + number) / (1d - number)) / 2d;
    }
    private object Atan(FormulaNode2 node, Cell3 cell) {
        int stringKey = 16;
        if (node.pdj().Count != 1) {
            throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context2.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        return System.Math.Atan((double)value);
    }
    private object Atan2(FormulaNode2 node, Cell3 cell) {
        int stringKey = 0;
        // Unlike the one-argument functions, this also guards against a null pdj() list, and it
        // requires exactly two child nodes.
        if (node.pdj() == null || node.pdj().Count != 2) {
            throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Address());
        }
        // The first argument is used as x and the second as y. Each is returned at once if it is
        // an ErrorValue2, so an error in x is reported even when y also fails.
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object x = Evaluate(argument, cell);
        x = CellValueHelpers.FormatCellText(x, Context2.BookModel().xga());
        if (x is ErrorValue2) {
            return x;
        }
        argument = (FormulaNode2)node.pdj()[1];
        object y = Evaluate(argument, cell);
        y = CellValueHelpers.FormatCellText(y, Context2.BookModel().xga());
        if (y is ErrorValue2) {
            return y;
        }
        // When both coordinates are zero, the result is ErrorValue2.DivisionByZero instead of the
        // 0 that Math.Atan2(0, 0) returns.
        if ((double)y == 0d && (double)x == 0d) {
            return ErrorValue2.DivisionByZero;
        }
        // Math.Atan2 takes y first, so the order is swapped relative to the formula arguments; for
        // example, x = 1 and y = 1 gives pi/4.
        return System.Math.Atan2((double)y, (double)x);
    }
    private object Sqrt(FormulaNode2 node, Cell3 cell) {
        int stringKey = 2;
        if (node.pdj().Count != 1) {
            throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context2.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        // Negative inputs return ErrorValue2.Num rather than the NaN that Math.Sqrt would produce;
        // zero gives 0.
        if ((double)value < 0d) {
            return ErrorValue2.Num;
        }
        return System.Math.Sqrt((double)value);
    }
    private object Exp(FormulaNode2 node, Cell3 cell) {
        int stringKey = 4;
        if (node.pdj().Count != 1) {
            throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        // Here only an ErrorValue2 is returned early, and any other formatted result is unboxed as
        // a double.
        object value = Evaluate(argument, cell);
        value = CellValueHelpers.FormatCellText(value, Context2.BookModel().xga());
        if (value is ErrorValue2) {
            return value;
        }
        double result = System.Math.Exp((double)value);
        // Large inputs overflow: Math.Exp(1000) is positive infinity, which is reported as
        // ErrorValue2.Num. Very negative inputs underflow to 0 and are returned as 0.
        if (double.IsInfinity(result)) {
            return ErrorValue2.Num;
        }
        return result;
    }
    private object Log(FormulaNode2 node, Cell3 cell) {
        int stringKey = 17;
        if (node.pdj().Count != 1) {
            throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = Evaluate(argument, cell);
        value = CellValueHelpers.FormatCellText(value, Context2.BookModel().xga());
        if (value is ErrorValue2) {
            return value;
        }
        double number = (double)value;
        // Zero and negative numbers return ErrorValue2.Num, because Math.Log gives negative
        // infinity at 0 and NaN below it.
        if (number <= 0d) {
            return ErrorValue2.Num;
        }
        return System.Math.Log(number);
    }
    private object Log10(FormulaNode2 node, Cell3 cell) {
        int stringKey = 15;
        if (node.pdj().Count != 1) {
            throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = Evaluate(argument, cell);
        value = CellValueHelpers.FormatCellText(value, Context2.BookModel().xga());
        if (value is ErrorValue2) {
            return value;
        }
        // As with the natural log, zero and negative inputs return ErrorValue2.Num; for example,
        // 1000 gives 3.
        if ((double)value <= 0d) {
            return ErrorValue2.Num;
        }
        return System.Math.Log10((double)value);
    }
    private object Sign(FormulaNode2 node, Cell3 cell) {
        int stringKey = 10;
        if (node.pdj().Count != 1) {
            throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = Evaluate(argument, cell);
        value = CellValueHelpers.FormatCellText(value, Context2.BookModel().xga());
        if (value is ErrorValue2) {
            return value;
        }
        double number = (double)value;
        // The number maps to -1, 1 or 0. Negative zero is neither below nor above 0, so -0.0 also
        // gives 0.
        if (number < 0d) {
            return -1d;
        }
        if (number > 0d) {
            return 1d;
        }
        return 0d;
    }
    /// <summary>
    /// Abs works on the raw evaluated value, without FormatCellText. An empty (null) value counts
    /// as 0, errors pass through, and arrays go to JaggedArrayZalnenor.AbsoluteMatrix with the
    /// Context2 object.
    /// </summary>
    private object Abs(FormulaNode2 node, Cell3 cell) {
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = Evaluate(argument, cell);
        if (value == null) {
            return 0d;
        }
        if (value is ErrorValue2) {
            return value;
        }
        if (value is System.Array) {
            return JaggedArrayZalnenor.AbsoluteMatrix(Context2, value);
        }
        // Booleans are handled before the switch, so TRUE gives 1 and FALSE gives 0.
        System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
        if (typeCode == System.TypeCode.Boolean) {
            return (bool)value ? 1d : 0d;
        }
        switch (typeCode) {
        case System.TypeCode.Double:
            return System.Math.Abs((double)value);
        case System.TypeCode.DateTime:
            // A DateTime is first turned into a double by DateConverter.asia using the book
            // model's xga() value, and then its absolute value is taken.
            return System.Math.Abs(DateConverter.asia((System.DateTime)value, Context2.BookModel().xga()));
        default:
            // Any other type, such as a string, gives ErrorValue2.Value.
            return ErrorValue2.Value;
        }
    }
    /// <summary>
    /// This method builds an address string from a row number and a column number, plus an optional
    /// mode in the third position and an optional sheet name in the fifth. Both row and column
    /// start out marked absolute, and the mode can clear either flag.
    /// </summary>
    private object FormatNumber(FormulaNode2 node, Cell3 cell) {
        int stringKey = 10;
        bool absoluteRow = true;
        bool absoluteColumn = true;
        string sheetName = null;
        FormulaNode2 rowNode = (FormulaNode2)node.pdj()[0];
        object rowValue = Evaluate(rowNode, cell);
        rowValue = CellValueHelpers.FormatCellText(rowValue, Context2.BookModel().xga());
        if (rowValue is ErrorValue2) {
            return rowValue;
        }
        // The int cast truncates toward zero, so 2.9 becomes 2. Anything below 1 after truncation
        // gives ErrorValue2.Value, and the column below follows the same rule.
        int row = (int)ValueConverter2.ToDouble(rowValue);
        if (row < 1) {
            return ErrorValue2.Value;
        }
        FormulaNode2 columnNode = (FormulaNode2)node.pdj()[1];
        object columnValue = Evaluate(columnNode, cell);
        columnValue = CellValueHelpers.FormatCellText(columnValue, Context2.BookModel().xga());
        if (columnValue is ErrorValue2) {
            return columnValue;
        }
        int column = (int)ValueConverter2.ToDouble(columnValue);
        if (column < 1) {
            return ErrorValue2.Value;
        }
        // Row and column become zero-based here, before DateConverter.asia(row, column) builds the
        // address, so row 1 and column 1 are passed as 0 and 0.
        row--;
        column--;
        if (node.pdj().Count > 2) {
            FormulaNode2 modeNode = (FormulaNode2)node.pdj()[2];
            object modeValue = Evaluate(modeNode, cell);
            // A null mode whose node has pdh()[0] equal to 22 is treated as mode 1. Otherwise the
            // value goes through FormatCellText, and a null that remains skips the switch, leaving
            // both parts absolute.
            if (modeValue == null && modeNode.pdh()[0] == 22) {
                modeValue = 1d;
            } else {
                modeValue = CellValueHelpers.FormatCellText(modeValue, Context2.BookModel().xga());
            }
            if (modeValue is ErrorValue2) {
                return modeValue;
            }
            if (modeValue != null) {
                // Modes 1 and 5 keep both parts absolute, 2 and 6 clear the column flag, 3 and 7
                // clear the row flag, and 4 and 8 clear both. Any other truncated value, for
                // example 9 or 0, gives ErrorValue2.Value.
                switch ((int)ValueConverter2.ToDouble(modeValue)) {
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
        if (node.pdj().Count > 3) {
            FormulaNode2 styleNode = (FormulaNode2)node.pdj()[3];
            Evaluate(styleNode, cell);
        }
        if (node.pdj().Count > 4) {
            // When the fifth argument is present and not null, it is reduced to a string by
            // ToStringFromArray, and an ErrorValue2 from that step is returned. If TextHelper.ayju
            // is true for the name, the name is wrapped on both sides with the b(...) text.
            object sheetValue = Evaluate((FormulaNode2)node.pdj()[4], cell);
            if (sheetValue != null) {
                sheetValue = CellValueHelpers.ToStringFromArray(sheetValue);
                if (sheetValue is ErrorValue2) {
                    return sheetValue;
                }
                sheetName = (string)sheetValue;
                if (sheetName != null && TextHelper.ayju(sheetName)) {
                    sheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                }
            }
        }
        string address = DateConverter.asia(row, column);
        if (absoluteRow) {
            // With an absolute row, the b(...) text is inserted before the first digit character
            // of the address. The loop then stops, so only one insertion happens; an address with
            // no digits is left as it is.
            for (int index = 0; index < address.Length; index++) {
                if (address[index] >= '0' && address[index] <= '9') {
                    address = address.Insert(index, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    break;
                }
            }
        }
        if (absoluteColumn) {
            // This insertion runs after the row step, so it goes in front of everything built so
            // far and does not move the index the row step used.
            address = address.Insert(0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (sheetName != null) {
            // The sheet prefix is added last: the possibly wrapped sheet name, then the b(...)
            // text, then the address with any absolute markers.
            address = sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + address;
        }
        return address;
    }
}
