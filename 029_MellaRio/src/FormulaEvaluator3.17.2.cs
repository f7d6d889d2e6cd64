internal partial class FormulaEvaluator3 {
    /// <summary>
    /// Evaluates the find text, the text to search and an optional start, in that order, and
    /// returns a 1-based position as a double or ErrorValue2.Value. For example, finding "lo" in
    /// "hello" gives IndexOf 3, which is returned as 4.0. When useTextFunctions is set, the search
    /// is handed to TextFunctions.ajrr instead of string.IndexOf.
    /// </summary>
    private object EvaluateFind(FormulaNode2 node, Cell3 cell, bool useTextFunctions) {
        if (node.pdj() != null) {
            if (node.pdj().Count >= 2) {
                object findValue = Evaluate((FormulaNode2)node.pdj()[0], cell);
                // A null find value returns the integer 1 before the second argument is ever
                // evaluated, so errors in the text to search are not seen in that case.
                if (findValue == null) {
                    return 1;
                }
                if (findValue is ErrorValue2) {
                    return findValue;
                }
                string findText = findValue.ToString();
                // An empty find text also returns 1 without looking at the other arguments.
                if (findText == "") {
                    return 1;
                }
                object withinValue = Evaluate((FormulaNode2)node.pdj()[1], cell);
                if (withinValue == null) {
                    return ErrorValue2.Value;
                }
                // An array is accepted only when it holds exactly one row with exactly one cell;
                // that single value, values[0][0], then replaces the array.
                if (withinValue is System.Array) {
                    System.Array values;
                    values = (System.Array)withinValue;
                    if (values.Length > 1) {
                        return ErrorValue2.Value;
                    }
                    values = (System.Array)values.GetValue(0);
                    if (values.Length > 1) {
                        return ErrorValue2.Value;
                    }
                    withinValue = values.GetValue(0);
                    if (withinValue == null) {
                        return ErrorValue2.Value;
                    }
                }
                if (withinValue is ErrorValue2) {
                    return withinValue;
                }
                string withinText;
                withinText = withinValue.ToString();
                // The empty check comes after the find text has been found non-empty, so an empty
                // text to search always yields a Value error here.
                if (withinText == "") {
                    return ErrorValue2.Value;
                }
                // Two-argument form: the search starts at the beginning of the text.
                if (node.pdj().Count == 2) {
                    if (useTextFunctions) {
                        return CellValueHelpers.FormatCellText(TextFunctions.ajrr(findText, withinText), false);
                    }
                    int position;
                    position = withinText.IndexOf(findText);
                    if (position != -1) {
                        position++;
                        return (double)position;
                    }
                    return ErrorValue2.Value;
                } else {
                    object startValue;
                    startValue = Evaluate((FormulaNode2)node.pdj()[2], cell);
                    if (startValue == null) {
                        return ErrorValue2.Value;
                    }
                    int start;
                    // The value from GetNumericCode is used directly as a zero-based offset for
                    // IndexOf below, and is passed to TextFunctions.ajrr as start + 1.
                    start = CellValueHelpers.GetNumericCode(Context2, startValue, true);
                    if (start < 0) {
                        return ErrorValue2.Value;
                    }
                    if (useTextFunctions) {
                        return TextFunctions.ajrr(findText, withinText, start + 1);
                    }
                    // A start at or past the end is rejected before searching; for "abc", a start
                    // of 3 gives a Value error.
                    if (start >= withinText.Length) {
                        return ErrorValue2.Value;
                    }
                    int index;
                    // Example: finding "a" in "abcabc" from start 2 gives IndexOf 3, returned as
                    // 4.0.
                    index = withinText.IndexOf(findText, start);
                    if (index != -1) {
                        index++;
                        return (double)index;
                    }
                    return ErrorValue2.Value;
                }
            } else {
                // Fewer than two arguments throws; the message is built from the workbook's
                // aead().jsx() and the cell address.
                throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().aead().jsx() + "" + cell.Address());
            }
        } else {
            throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().aead().jsx() + "" + cell.Address());
        }
    }
    /// <summary>
    /// Works like EvaluateFind, but both texts are upper-cased before matching, and an empty find
    /// text is not rejected here. The optional start is passed on as the raw evaluated value rather
    /// than an integer. The search itself, including the effect of useTextFunctions, is left to
    /// TextFunctions.ajrr together with the book model.
    /// </summary>
    private object EvaluateLookupText(FormulaNode2 node, Cell3 cell, bool useTextFunctions) {
        if (node.pdj() != null) {
            if (node.pdj().Count >= 2) {
                object findValue = Evaluate((FormulaNode2)node.pdj()[0], cell);
                if (findValue == null) {
                    return 1;
                }
                if (findValue is ErrorValue2) {
                    return findValue;
                }
                string findText = findValue.ToString().ToUpper();
                object withinValue = Evaluate((FormulaNode2)node.pdj()[1], cell);
                if (withinValue == null) {
                    return ErrorValue2.Value;
                }
                // The error check runs before the single-cell array is unwrapped, so an error held
                // inside that array is not returned here; it is turned into text by ToString
                // below.
                if (withinValue is ErrorValue2) {
                    return withinValue;
                }
                if (withinValue is System.Array) {
                    System.Array values;
                    values = (System.Array)withinValue;
                    if (values.Length > 1) {
                        return ErrorValue2.Value;
                    }
                    values = (System.Array)values.GetValue(0);
                    if (values.Length > 1) {
                        return ErrorValue2.Value;
                    }
                    withinValue = values.GetValue(0);
                    if (withinValue == null) {
                        return ErrorValue2.Value;
                    }
                }
                string withinText;
                withinText = withinValue.ToString().ToUpper();
                if (withinText == "") {
                    return ErrorValue2.Value;
                }
                // A null start means no third argument was given; a third argument that evaluates
                // to null is a Value error instead.
                object startValue = null;
                if (node.pdj().Count > 2) {
                    startValue = Evaluate((FormulaNode2)node.pdj()[2], cell);
                    if (startValue == null) {
                        return ErrorValue2.Value;
                    }
                }
                // A jagged-array find value goes to the array overload, so the upper-cased
                // findText built from its ToString is not used in that case.
                if (findValue is object[][]) {
                    return TextFunctions.ajrr((object[][])findValue, withinText, startValue, useTextFunctions, Context2.BookModel());
                }
                return TextFunctions.ajrr(findText, withinText, startValue, useTextFunctions, Context2.BookModel());
            } else {
                throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().aead().jsx() + "" + cell.Address());
            }
        } else {
            throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().aead().jsx() + "" + cell.Address());
        }
    }
    /// <summary>
    /// Replaces part of a text and needs exactly four arguments: the text, a start, a length and
    /// the new text. Start and length are converted by GetNumericCode with different flags, and
    /// either one being negative gives a Value error. Without useTextFunctions the start is a
    /// zero-based offset, so "abcdef" with start 2, length 3 and new text "X" becomes "ab" + "X" +
    /// "f" = "abXf".
    /// </summary>
    private object EvaluateReplace(FormulaNode2 node, Cell3 cell, bool useTextFunctions) {
        if (node.pdj() != null) {
            if (node.pdj().Count == 4) {
                object textValue;
                textValue = Evaluate((FormulaNode2)node.pdj()[0], cell);
                // ToStringFromArray gives either an ErrorValue2 or a value that is cast to string
                // just below.
                textValue = CellValueHelpers.ToStringFromArray(textValue);
                if (!(textValue is ErrorValue2)) {
                    string text;
                    text = (string)textValue;
                    object startValue = Evaluate((FormulaNode2)node.pdj()[1], cell);
                    if (startValue == null) {
                        return ErrorValue2.Value;
                    }
                    int start;
                    start = CellValueHelpers.GetNumericCode(Context2, startValue, true);
                    if (start < 0) {
                        return ErrorValue2.Value;
                    }
                    object lengthValue = Evaluate((FormulaNode2)node.pdj()[2], cell);
                    if (lengthValue == null) {
                        return ErrorValue2.Value;
                    }
                    int length;
                    length = CellValueHelpers.GetNumericCode(Context2, lengthValue, false);
                    if (length < 0) {
                        return ErrorValue2.Value;
                    }
                    object newValue;
                    newValue = Evaluate((FormulaNode2)node.pdj()[3], cell);
                    newValue = CellValueHelpers.ToStringFromArray(newValue);
                    string newText;
                    newText = (string)newValue;
                    // TextFunctions.ajrr receives start + 1, while the code below works with start
                    // as a zero-based offset.
                    if (useTextFunctions) {
                        return TextFunctions.ajrr(text, start + 1, length, newText);
                    }
                    // An empty text returns just the new text, whatever the start and length are.
                    if (text == "") {
                        return newText;
                    }
                    if (start < text.Length) {
                        if (start + length <= text.Length) {
                            return text.Substring(0, start) + newText + text.Substring(start + length);
                        } else {
                            // When the span runs past the end, everything from start on is
                            // replaced; "abcdef" with start 4, length 5 and new text "X" gives
                            // "abcdX".
                            return text.Substring(0, start) + newText;
                        }
                    } else {
                        // A start at or past the end appends the new text to the whole text.
                        return text + newText;
                    }
                } else {
                    return textValue;
                }
            } else {
                throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().aead().jsx() + "" + cell.Address());
            }
        } else {
            throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().aead().jsx() + "" + cell.Address());
        }
    }
    /// <summary>
    /// Returns the first argument as a string, or the second argument's string when a second
    /// argument is present and evaluates to something other than null. A null first value returns
    /// null, and the second argument is then never evaluated. An error from either argument is
    /// returned as it is.
    /// </summary>
    private object EvaluateTextValue(FormulaNode2 node, Cell3 cell) {
        object value;
        value = Evaluate((FormulaNode2)node.pdj()[0], cell);
        if (value != null) {
            value = CellValueHelpers.ToStringFromArray(value);
            if (!(value is ErrorValue2)) {
                string text;
                text = (string)value;
                string result = text;
                if (node.pdj().Count > 1) {
                    value = Evaluate((FormulaNode2)node.pdj()[1], cell);
                    // A second argument that evaluates to null leaves the result as the first
                    // argument's text.
                    if (value != null) {
                        value = CellValueHelpers.ToStringFromArray(value);
                        if (!(value is ErrorValue2)) {
                            result = (string)value;
                        } else {
                            return value;
                        }
                    }
                    return result;
                } else {
                    return result;
                }
            } else {
                return value;
            }
        } else {
            return null;
        }
    }
    /// <summary>
    /// With two arguments, the work is handed to ArrayFunctions.ihw. With three arguments it scans
    /// the second argument from its end for the first item that ValueComparer.argh rates
    /// non-negative against the lookup value. It then returns ygs of the third argument at that
    /// item's row and column. No match, or a second argument that is not an array, gives
    /// NotAvailable.
    /// </summary>
    private object EvaluateIndex(FormulaNode2 node, Cell3 cell) {
        if (node.pdj() != null) {
            if (node.pdj().Count >= 2) {
                object lookupValue;
                lookupValue = Evaluate((FormulaNode2)node.pdj()[0], cell);
                object lookupVector;
                lookupVector = Evaluate((FormulaNode2)node.pdj()[1], cell);
                if (node.pdj().Count == 2) {
                    return ArrayFunctions.ihw(lookupValue, lookupVector, Context2.BookModel().xga());
                }
                object resultVector;
                resultVector = Evaluate((FormulaNode2)node.pdj()[2], cell);
                // The null check comes after all three arguments have been evaluated, so every
                // argument is always evaluated in the three-argument form.
                if (lookupValue == null) {
                    return ErrorValue2.NotAvailable;
                }
                if (resultVector is CellRange5) {
                    CellRange5 range;
                    range = (CellRange5)resultVector;
                    // A CellRange5 result whose ayfq has abnv unequal to abnw and also abnx
                    // unequal to abny is rejected with NotAvailable.
                    if (range.ayfq.abnv != range.ayfq.abnw && range.ayfq.abnx != range.ayfq.abny) {
                        return ErrorValue2.NotAvailable;
                    }
                }
                if (lookupValue is System.Array) {
                    return ErrorValue2.Value;
                }
                if (lookupVector is System.Array) {
                    System.Array rows;
                    rows = (System.Array)lookupVector;
                    // A single-row lookup array is scanned by column, from the last column to the
                    // first. Null cells are skipped, but an error cell is still handed to argh.
                    if (rows.Length == 1) {
                        System.Array row;
                        row = (System.Array)rows.GetValue(0);
                        int column;
                        for (column = row.Length - 1; column >= 0; column--) {
                            object item;
                            item = row.GetValue(column);
                            if (item != null) {
                                object comparison;
                                comparison = ValueComparer.argh(lookupValue, item, Context2.BookModel().xga(), true);
                                if (!(comparison is ErrorValue2)) {
                                    double order;
                                    order = (double)comparison;
                                    if (order >= 0) {
                                        // The row is always 0 here, because only one row exists.
                                        return ygs(resultVector, 0, column);
                                    }
                                } else {
                                    return comparison;
                                }
                            }
                        }
                    } else {
                        // Several rows: only the first cell of each row is compared, from the last
                        // row back. Null and error cells are skipped, so with three rows the order
                        // is 2, 1, 0, and a hit at row 1 returns ygs(resultVector, 1, 0).
                        int rowIndex;
                        for (rowIndex = rows.Length - 1; rowIndex >= 0; rowIndex--) {
                            System.Array row;
                            row = (System.Array)rows.GetValue(rowIndex);
                            object item;
                            item = row.GetValue(0);
                            if (item != null && !(item is ErrorValue2)) {
                                object comparison;
                                comparison = ValueComparer.argh(lookupValue, item, Context2.BookModel().xga(), true);
                                if (!(comparison is ErrorValue2)) {
                                    double order;
                                    order = (double)comparison;
                                    if (order >= 0) {
                                        return ygs(resultVector, rowIndex, 0);
                                    }
                                } else {
                                    // A comparison error stops the scan at once, even if an
                                    // earlier row or column would have matched.
                                    return comparison;
                                }
                            }
                        }
                    }
                    return ErrorValue2.NotAvailable;
                } else {
                    return ErrorValue2.NotAvailable;
                }
            } else {
                throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().aead().jsx() + "" + cell.Address());
            }
        } else {
            throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().aead().jsx() + "" + cell.Address());
        }
    }
    /// <summary>
    /// Two or three arguments are accepted. A scalar condition evaluates only the chosen branch and
    /// returns it, or false when the third argument is missing. An array condition evaluates both
    /// branches at once and builds a result array cell by cell from the three blocks after
    /// CombineBlocks.
    /// </summary>
    private object EvaluateArrayIf(FormulaNode2 node, Cell3 cell) {
        if (node.pdj() != null && (node.pdj().Count == 2 || node.pdj().Count == 3)) {
            object condition = Evaluate((FormulaNode2)node.pdj()[0], cell);
            if (condition is ErrorValue2) {
                return condition;
            }
            // When the second argument node's pdf() is true, true cells in the array path get
            // SpreadsheetConstants.ZeroDouble instead of the true values; the scalar path does not
            // use this flag.
            bool useZero = ((FormulaNode2)node.pdj()[1]).pdf();
            if (condition is object[][]) {
                object trueValue = Evaluate((FormulaNode2)node.pdj()[1], cell);
                object falseValue = null;
                if (node.pdj().Count == 3) {
                    falseValue = Evaluate((FormulaNode2)node.pdj()[2], cell);
                }
                object[] blocks;
                blocks = new object[3];
                blocks[0] = condition;
                blocks[1] = trueValue;
                blocks[2] = falseValue;
                // CombineBlocks receives the condition, true and false values in that order, and
                // the code reads its results back by the same indexes 0, 1 and 2.
                object[] combined = JaggedArrayZalnenor.CombineBlocks(blocks);
                object[][] conditions;
                conditions = (object[][])combined[0];
                object[][] trueValues;
                trueValues = (object[][])combined[1];
                object[][] falseValues;
                falseValues = (object[][])combined[2];
                object[][] result;
                result = new object[conditions.Length][];
                int rowIndex;
                for (rowIndex = 0; rowIndex < conditions.Length; rowIndex++) {
                    // A null condition row leaves the matching result row null.
                    if (conditions[rowIndex] == null) {
                        continue;
                    }
                    object[] row;
                    row = conditions[rowIndex];
                    result[rowIndex] = new object[row.Length];
                    int columnIndex;
                    for (columnIndex = 0; columnIndex < row.Length; columnIndex++) {
                        object test;
                        test = CellValueHelpers.ToBooleanValue(row[columnIndex], Context2.BookModel().xga());
                        // Any cell that does not convert to a bool makes the whole call return
                        // that value instead of the partial array.
                        if (!(test is bool)) {
                            return test;
                        }
                        if ((bool)test) {
                            if (useZero) {
                                result[rowIndex][columnIndex] = SpreadsheetConstants.ZeroDouble;
                            } else if (trueValues != null && trueValues[rowIndex] != null) {
                                result[rowIndex][columnIndex] = trueValues[rowIndex][columnIndex];
                            }
                        } else {
                            // Without a third argument, false cells hold the boolean false rather
                            // than null.
                            if (node.pdj().Count == 2) {
                                result[rowIndex][columnIndex] = false;
                            } else if (falseValues != null && falseValues[rowIndex] != null) {
                                result[rowIndex][columnIndex] = falseValues[rowIndex][columnIndex];
                            }
                        }
                    }
                }
                return result;
            } else {
                object test = CellValueHelpers.ToBooleanValue(condition, Context2.BookModel().xga());
                if (!(test is bool)) {
                    return test;
                }
                if ((bool)test) {
                    return Evaluate((FormulaNode2)node.pdj()[1], cell);
                }
                if (node.pdj().Count == 2) {
                    return false;
                }
                return Evaluate((FormulaNode2)node.pdj()[2], cell);
            }
        } else {
            throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().aead().jsx() + "" + cell.Address());
        }
    }
    /// <summary>
    /// With one argument, this returns yhv(node, cell, true). With two, it evaluates only the
    /// second argument and passes yhv a bool. A bool value is passed as it is. A double gives false
    /// when it has no fractional part and true otherwise, so 2.0 gives false and 2.5 gives true.
    /// Any other type returns ErrorValue2.Number.
    /// </summary>
    private object EvaluateTypeCheck(FormulaNode2 node, Cell3 cell) {
        if (node.pdj().Count == 1) {
            return yhv(node, cell, true);
        }
        // Any count other than one or two throws WrongArgumentCount.
        if (node.pdj().Count != 2) {
            throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().aead().jsx() + "" + cell.Address());
        }
        FormulaNode2 argument;
        argument = (FormulaNode2)node.pdj()[1];
        object value;
        value = Evaluate(argument, cell);
        System.TypeCode typeCode;
        typeCode = System.Type.GetTypeCode(value.GetType());
        switch (typeCode) {
            case System.TypeCode.Boolean:
            return yhv(node, cell, (bool)value);
            case System.TypeCode.Double:
            double number;
            number = (double)value;
            if (System.Math.Abs(number - (int)number) < double.Epsilon) {
                return yhv(node, cell, false);
            } else {
                return yhv(node, cell, true);
            }
            default:
            return ErrorValue2.Number;
        }
    }
    /// <summary>
    /// Evaluates the first argument and converts it with CellValueHelpers.ToNumericValue, using the
    /// book model's xga().
    /// </summary>
    private object EvaluateValueOf(FormulaNode2 node, Cell3 cell) {
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value;
        value = Evaluate(argument, cell);
        return CellValueHelpers.ToNumericValue(value, Context2.BookModel().xga());
    }
}
