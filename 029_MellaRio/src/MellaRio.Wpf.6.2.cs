internal partial class FormulaEvaluator3 {
    /// <summary>
    /// Walks every argument in order and accumulates a double. Null results add nothing, and error
    /// values add nothing. Booleans, dates and other non-array objects each add one. A string adds
    /// one only when TextHelper.ayjt accepts it. Arrays add whatever
    /// JaggedArrayZalnenor.CountNumericElements returns. A double is added as its value or as one,
    /// depending on the argument's first token byte.
    /// </summary>
    private object EvaluateSum(FormulaNode2 node, Cell3 cell) {
        double total = default;
        object value = default;
        int index = default;
        FormulaNode2 argument = default;
        string text = default;
        System.TypeCode typeCode = default;
        byte token = default;
        if (node.pdj() == null) {
            throw new RecordException((ErrorCode)5, "Dadfotn ae.jxsdCsaall " + cell.Workbook2().aead().jsx() + "dwotn doncCseadls .cb." + cell.Address());
        }
        // The argument list must be non-null and hold between 1 and 30 entries inclusive;
        // otherwise a RecordException with ErrorCode 5 is thrown before anything is evaluated.
        if (node.pdj().Count == 0 || node.pdj().Count > 30) {
            throw new RecordException((ErrorCode)5, "Dadfotn ae.jxsdCsaall " + cell.Workbook2().aead().jsx() + "dwotn doncCseadls .cb." + cell.Address());
        }
        // The index is advanced at the bottom of the body rather than in the loop header, so every
        // argument is visited exactly once.
        for (index = 0; index < node.pdj().Count; ) {
            argument = (FormulaNode2)node.pdj()[index];
            value = Evaluate(argument, cell);
            if (value != null) {
                typeCode = System.Type.GetTypeCode(value.GetType());
                switch (typeCode) {
                    case System.TypeCode.Double:
                        // An argument with no token bytes counts as one item whatever its numeric
                        // value.
                        if (argument.pdh() == null || argument.pdh().Length <= 0) {
                            total++;
                        } else {
                            // Only the first token byte is inspected. For example, a double 4.0
                            // whose first token is 23 adds 4, while the same 4.0 under any
                            // unlisted token adds just 1.
                            token = argument.pdh()[0];
                            switch (token) {
                                case 23:
                                case 35:
                                case 36:
                                case 37:
                                case 45:
                                case 59:
                                case 67:
                                case 68:
                                case 69:
                                case 77:
                                case 91:
                                case 99:
                                case 100:
                                case 101:
                                case 109:
                                case 123:
                                    total += (double)value;
                                    break;
                                default:
                                    total++;
                                    break;
                            }
                        }
                        break;
                    case System.TypeCode.Boolean:
                        total++;
                        break;
                    case System.TypeCode.DateTime:
                        total++;
                        break;
                    case System.TypeCode.String:
                        text = (string)value;
                        // Strings are counted only if TextHelper.ayjt returns true for the text;
                        // otherwise they contribute nothing.
                        if (TextHelper.ayjt(text)) {
                            total++;
                        }
                        break;
                    default:
                        // Arrays contribute their counted elements rather than one. Error values
                        // are skipped, and every other object type adds one.
                        if (value is System.Array) {
                            total += JaggedArrayZalnenor.CountNumericElements(value);
                        } else if (!(value is ErrorValue2)) {
                            total++;
                        }
                        break;
                }
            }
            index++;
        }
        return total;
    }
    /// <summary>
    /// Uses the same argument limits and per-type dispatch as EvaluateSum, with three differences.
    /// It accepts a wider set of first tokens for adding a double's value. Every string counts as
    /// one. Arrays use CountLeafElements, and other unrecognised objects, including error values,
    /// add nothing.
    /// </summary>
    private object EvaluateTotal(FormulaNode2 node, Cell3 cell) {
        double total = default;
        object value = default;
        int index = default;
        FormulaNode2 argument = default;
        System.TypeCode typeCode = default;
        byte token = default;
        if (node.pdj() == null) {
            throw new RecordException((ErrorCode)5, "Dadfotn ae.jxsdCsaall " + cell.Workbook2().aead().jsx() + "dwotn doncCseadls .cb." + cell.Address());
        }
        if (node.pdj().Count == 0 || node.pdj().Count > 30) {
            throw new RecordException((ErrorCode)5, "Dadfotn ae.jxsdCsaall " + cell.Workbook2().aead().jsx() + "dwotn doncCseadls .cb." + cell.Address());
        }
        for (index = 0; index < node.pdj().Count; ) {
            argument = (FormulaNode2)node.pdj()[index];
            value = Evaluate(argument, cell);
            if (value != null) {
                typeCode = System.Type.GetTypeCode(value.GetType());
                switch (typeCode) {
                    case System.TypeCode.Double:
                        if (argument.pdh() == null || argument.pdh().Length <= 0) {
                            total++;
                        } else {
                            token = argument.pdh()[0];
                            // This set includes all of EvaluateSum's tokens except 23, plus
                            // further ones such as 44, 58, 76, 90, 108 and 122.
                            switch (token) {
                                case 35:
                                case 36:
                                case 37:
                                case 44:
                                case 45:
                                case 58:
                                case 59:
                                case 67:
                                case 68:
                                case 69:
                                case 76:
                                case 77:
                                case 90:
                                case 91:
                                case 99:
                                case 100:
                                case 101:
                                case 108:
                                case 109:
                                case 122:
                                case 123:
                                    total += (double)value;
                                    break;
                                default:
                                    total++;
                                    break;
                            }
                        }
                        break;
                    case System.TypeCode.Boolean:
                        total++;
                        break;
                    case System.TypeCode.DateTime:
                        total++;
                        break;
                    case System.TypeCode.String:
                        // Unlike EvaluateSum, a string counts regardless of its content, so an
                        // empty string also adds one.
                        total++;
                        break;
                    default:
                        // Only arrays contribute in the default branch; any non-array object of an
                        // unlisted type leaves the total unchanged.
                        if (value is System.Array) {
                            total += JaggedArrayZalnenor.CountLeafElements(value);
                        }
                        break;
                }
            }
            index++;
        }
        return total;
    }
    /// <summary>
    /// Evaluates only the first argument; any later arguments are ignored. The result is 1 for a
    /// null result and 1 for an empty string. An array yields its element count from CountElements.
    /// Every other value, including zero or whitespace text, yields 0.
    /// </summary>
    private object EvaluateNumeric2(FormulaNode2 node, Cell3 cell) {
        object value;
        value = Evaluate((FormulaNode2)node.pdj()[0], cell);
        if (value == null) {
            return 1.0d;
        }
        if (value is System.Array) {
            double count = JaggedArrayZalnenor.CountElements(value);
            return count;
        }
        if (value is string && ((string)value).Length == 0) {
            return 1d;
        }
        return 0d;
    }
    /// <summary>
    /// Concatenates the text of each argument in order, skipping null results.
    /// </summary>
    private object EvaluateConcatenation2(FormulaNode2 node, Cell3 cell) {
        var builder = new System.Text.StringBuilder();
        object value;
        System.TypeCode typeCode;
        int index = default;
        FormulaNode2 argument;
        double serial = default;
        for (index = 0; index < node.pdj().Count; index++) {
            argument = (FormulaNode2)node.pdj()[index];
            value = Evaluate(argument, cell);
            if (value == null) {
                continue;
            }
            // The first error value is returned immediately, so later arguments are never
            // evaluated and the partial text is discarded.
            if (value is ErrorValue2) {
                return value;
            }
            typeCode = System.Type.GetTypeCode(value.GetType());
            switch (typeCode) {
                case System.TypeCode.Boolean:
                    builder.Append(value.ToString());
                    break;
                case System.TypeCode.String:
                    builder.Append(value.ToString());
                    break;
                case System.TypeCode.DateTime:
                    // Dates are appended as their numeric serial from DateConverter.asia, using
                    // the workbook model's xga setting, rather than as formatted date text.
                    serial = DateConverter.asia((System.DateTime)value, Context2.BookModel().xga());
                    builder.Append(serial);
                    break;
                default:
                    // Doubles and other types fall through to ToString, so numeric text follows
                    // the current culture's formatting.
                    builder.Append(value.ToString());
                    break;
            }
        }
        return builder.ToString();
    }
    /// <summary>
    /// Reports whether any ancestor of the node, found by climbing pdi() links, has a pdg() name
    /// equal to the decoded constant. The node's own name is not checked, and a node without a
    /// parent yields false.
    /// </summary>
    private bool IsEmptyArgument(FormulaNode2 node) {
        string name;
        FormulaNode2 parent = node.pdi();
        bool found = false;
        while (parent != null && !found) {
            if ((name = parent.pdg()) != null && name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u000e\u0003\u0000\t\f  ", 14)) {
                found = true;
            } else {
                parent = parent.pdi();
            }
        }
        return found;
    }
    /// <summary>
    /// Requires exactly one argument; any other count throws a RecordException with ErrorCode 5.
    /// </summary>
    private object EvaluateArrayLength(FormulaNode2 node, Cell3 cell) {
        FormulaNode2 argument = default;
        object value = default;
        byte token = default;
        System.TypeCode typeCode = default;
        System.Array array;
        if (node.pdj() == null) {
            throw new RecordException((ErrorCode)5, "Dadfotn ae.jxsdCsaall " + cell.Workbook2().aead().jsx() + "dwotn doncCseadls .cb." + cell.Address());
        }
        if (node.pdj().Count != 1) {
            throw new RecordException((ErrorCode)5, "Dadfotn ae.jxsdCsaall " + cell.Workbook2().aead().jsx() + "dwotn doncCseadls .cb." + cell.Address());
        }
        argument = (FormulaNode2)node.pdj()[0];
        // When the argument has more than one token byte and the first is 30 or 31, the result is
        // 1 without evaluating the argument at all.
        if (argument.pdh() != null && argument.pdh().Length > 1) {
            token = argument.pdh()[0];
            if (token == 30 || token == 31) {
                return 1d;
            }
        }
        value = Evaluate(argument, cell);
        if (value is ErrorValue2) {
            return value;
        }
        if (value is System.Array) {
            array = (System.Array)value;
            // For a multidimensional array, Length is the total element count across all
            // dimensions. For example, a 3-by-4 array returns 12.
            return (double)array.Length;
        } else {
            typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.Double) {
                // A plain double is passed through unchanged; any other scalar, such as a string
                // or boolean, becomes the ErrorValue2 built from byte 8.
                return value;
            } else {
                return (ErrorValue2)((byte)8);
            }
        }
    }
    /// <summary>
    /// With no arguments, returns the current cell's row or column position plus one, chosen by the
    /// node's pdg() name. If there is no cell, it returns 1. With one argument, it passes through a
    /// double or array result unchanged.
    /// </summary>
    private object EvaluateRowsOrColumns(FormulaNode2 node, Cell3 cell) {
        FormulaNode2 argument = default;
        object value = default;
        byte token = default;
        System.TypeCode typeCode = default;
        if (node.pdj() == null || node.pdj().Count == 0) {
            if (cell == null) {
                return 1d;
            }
            // C# string == compares contents, so any node whose name matches the decoded constant
            // takes the row path. A GetRow result of 4 gives 5, and any other name uses the column
            // instead.
            if (node.pdg() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\n\b\r\u0002\n\t\u0004", 15)) {
                return (double)(cell.GetRow() + 1);
            }
            return (double)(cell.GetColumn() + 1);
        }
        // More than one argument is rejected with ErrorCode 5.
        if (node.pdj().Count > 1) {
            throw new RecordException((ErrorCode)5, "Dadfotn ae.jxsdCsaall " + cell.Workbook2().aead().jsx() + "dwotn doncCseadls .cb." + cell.Address());
        }
        argument = (FormulaNode2)node.pdj()[0];
        if (argument.pdh() != null) {
            token = argument.pdh()[0];
            // Arguments whose first token byte is 23, 29, 30 or 31 are rejected before evaluation.
            if (token == 23 || token == 29 || token == 30 || token == 31) {
                throw new RecordException((ErrorCode)5, "Dadfotn ae.jxsdCsaall " + cell.Workbook2().aead().jsx() + "dwotn doncCseadls .cb." + cell.Address());
            }
        }
        value = Evaluate(argument, cell);
        // Errors from the argument propagate as the result.
        if (value is ErrorValue2) {
            return value;
        }
        typeCode = System.Type.GetTypeCode(value.GetType());
        if (typeCode == System.TypeCode.Double) {
            return value;
        }
        if (value is System.Array) {
            return value;
        }
        // Anything that is neither a double nor an array, such as text or a boolean, becomes the
        // ErrorValue2 built from byte 8.
        return (ErrorValue2)((byte)8);
    }
}
