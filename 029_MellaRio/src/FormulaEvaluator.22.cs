internal partial class FormulaEvaluator {
    /// <summary>
    /// Reads three arguments in order, each converted by CellValueHelpers.FormatCellText with the
    /// workbook's xga() setting before it is checked. As soon as one of them does not come back as
    /// a double, that value is returned unchanged and later arguments are never evaluated. Range
    /// checks run between reads, so a bad first argument wins over a bad second one.
    /// </summary>
    private object EvaluateFinancialPeriods(FormulaNode2 node, Cell3 cell) {
        double periods;
        double amount;
        bool flag;
        object value;
        value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        periods = (double)value;
        // Zero periods are allowed; only a negative count gives the number error.
        if (periods < 0d) {
            return ErrorValue2.Number;
        }
        value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        amount = (double)value;
        // Unlike the first argument, zero is rejected here too, so the accepted range is strictly
        // positive.
        if (amount <= 0d) {
            return ErrorValue2.Number;
        }
        value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        // Any nonzero number turns the flag on, negatives included: -0.5 gives true and 0 gives
        // false.
        if ((double)value != 0d) {
            flag = true;
        } else {
            flag = false;
        }
        // The cast truncates toward zero, so 3.7 periods is passed as 3.
        return ValueComparer2.pdp((int)periods, amount, flag);
    }

    /// <summary>
    /// Follows the same read-check-return pattern as EvaluateFinancialPeriods, over four arguments.
    /// The first two doubles pass through unchecked, the third must not be negative, and the fourth
    /// becomes a flag by comparing it against zero.
    /// </summary>
    private object EvaluateRateFunction(FormulaNode2 node, Cell3 cell) {
        double first;
        double second;
        double third;
        bool flag;
        object value;
        value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        first = (double)value;
        value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        second = (double)value;
        value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        third = (double)value;
        // Only the third argument is range checked, and zero is accepted.
        if (third < 0d) {
            return ErrorValue2.Number;
        }
        value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[3], cell), Context.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        if ((double)value != 0d) {
            flag = true;
        } else {
            flag = false;
        }
        return ArrayFunction.rsw(first, second, third, flag);
    }

    /// <summary>
    /// Evaluates only the first argument and ignores any extra child nodes. A non-double result,
    /// such as an error, is returned as the result.
    /// </summary>
    private object EvaluateSingleArgFunction(FormulaNode2 node, Cell3 cell) {
        double number;
        object value;
        value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        number = (double)value;
        return ArrayFunction.rsx(number);
    }

    /// <summary>
    /// Has the same shape as EvaluateSingleArgFunction but hands the number to ArrayFunction.rsu
    /// instead of rsx.
    /// </summary>
    private object EvaluateUnaryFunction(FormulaNode2 node, Cell3 cell) {
        double number;
        object value;
        value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context.BookModel().xga());
        if (!(value is double)) {
            return value;
        }
        number = (double)value;
        return ArrayFunction.rsu(number);
    }

    /// <summary>
    /// Evaluates the first argument as a rate, then divides each following value by (1 + rate)
    /// raised to its position and sums the results. The position starts at 1 and counts only values
    /// that contribute. For example, rate 0.1 with values 110 and 121 gives 110/1.1 + 121/1.21 =
    /// 100 + 100 = 200.
    /// </summary>
    private object EvaluateDiscountedSum(FormulaNode2 node, Cell3 cell) {
        double total;
        object value;
        total = 0d;
        value = Evaluate((FormulaNode2)node.pdj()[0], cell);
        value = CellValueHelpers.FormatCellText(value, Context.BookModel().xga());
        // Only errors stop here; any other converted rate is then cast straight to double.
        if (value is ErrorValue2) {
            return value;
        }
        double rate = (double)value;
        // Catches any rate at or below -1. At -1 the base 1 + rate is zero, which would divide by
        // zero at every step.
        if (rate + 1d < double.Epsilon) {
            return ErrorValue2.DivisionByZero;
        }
        int period = 1;
        for (int index = 1; index < node.pdj().Count; ++index) {
            FormulaNode2 argument = (FormulaNode2)node.pdj()[index];
            value = Evaluate(argument, cell);
            // Empty arguments are skipped without advancing period, so the next value is
            // discounted as if it came right after the previous one.
            if (value == null) {
                continue;
            }
            if (value is ErrorValue2) {
                return value;
            }
            double amount;
            switch (System.Type.GetTypeCode(value.GetType())) {
            case System.TypeCode.Double:
                amount = (double)value;
                total += amount / System.Math.Pow(1d + rate, (double)period);
                period++;
                break;
            case System.TypeCode.String:
                // Text must first pass TextHelper.ayjt. Text that fails that check, or that
                // Double.Parse then rejects, turns the whole result into a value error.
                if (!TextHelper.ayjt((string)value)) {
                    return ErrorValue2.Value;
                }
                try {
                    amount = System.Double.Parse((string)value);
                    total += amount / System.Math.Pow(1d + rate, (double)period);
                    period++;
                } catch {
                    return ErrorValue2.Value;
                }
                break;
            case System.TypeCode.Boolean:
                // true counts as 1 and false as 0, and either one uses up a period.
                if ((bool)value) {
                    amount = 1d;
                } else {
                    amount = 0d;
                }
                total += amount / System.Math.Pow(1d + rate, (double)period);
                period++;
                break;
            case System.TypeCode.DateTime:
                // Dates become a number through DateConverter.asia, using the same workbook
                // setting as the other conversions.
                amount = DateConverter.asia((System.DateTime)value, Context.BookModel().xga());
                total += amount / System.Math.Pow(1d + rate, (double)period);
                period++;
                break;
            case System.TypeCode.Object:
                // An array is read as an array of row arrays. Each row is walked column by column,
                // and the position keeps counting across rows.
                if (value is System.Array) {
                    System.Array rows = (System.Array)value;
                    for (int row = 0; row < rows.Length; ++row) {
                        System.Array items = (System.Array)rows.GetValue(row);
                        for (int column = 0; column < items.Length; ++column) {
                            object item = items.GetValue(column);
                            if (item == null) {
                                continue;
                            }
                            if (item is ErrorValue2) {
                                return item;
                            }
                            // Inside arrays only doubles and dates contribute. Text and booleans
                            // in an array are skipped and do not use up a period, unlike the same
                            // values given as direct arguments.
                            switch (System.Type.GetTypeCode(item.GetType())) {
                            case System.TypeCode.Double:
                                amount = (double)item;
                                total += amount / System.Math.Pow(1d + rate, (double)period);
                                period++;
                                break;
                            case System.TypeCode.DateTime:
                                amount = DateConverter.asia((System.DateTime)item, Context.BookModel().xga());
                                total += amount / System.Math.Pow(1d + rate, (double)period);
                                period++;
                                break;
                            }
                        }
                    }
                }
                break;
            }
        }
        return total;
    }

    /// <summary>
    /// Collects up to five numeric arguments by position into a zeroed array, so a missing, empty
    /// or non-numeric non-text argument stays 0. Text gives a value error and an error argument is
    /// returned as it is. Otherwise the five numbers are passed to FinancialFunctions.iic.
    /// </summary>
    private object EvaluateFiveValues(FormulaNode2 node, Cell3 cell) {
        object value;
        double[] values;
        values = new double[5];
        for (int index = 0; index < node.pdj().Count; ++index) {
            FormulaNode2 argument = (FormulaNode2)node.pdj()[index];
            value = Evaluate(argument, cell);
            if (value == null) {
                continue;
            }
            if (value is ErrorValue2) {
                return value;
            }
            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.Double) {
                // The slot index equals the argument's position, so a skipped argument leaves 0 in
                // its own slot rather than shifting later values down.
                values[index] = (double)value;
            } else if (typeCode == System.TypeCode.String) {
                return ErrorValue2.Value;
            }
        }
        return FinancialFunctions.iic(values[0], values[1], values[2], values[3], values[4]);
    }

    /// <summary>
    /// Collects the arguments exactly as EvaluateFiveValues does, with one extra guard before
    /// calling FinancialFunctions.iie.
    /// </summary>
    private object EvaluateFiveValuesChecked(FormulaNode2 node, Cell3 cell) {
        object value;
        double[] values;
        values = new double[5];
        for (int index = 0; index < node.pdj().Count; ++index) {
            FormulaNode2 argument = (FormulaNode2)node.pdj()[index];
            value = Evaluate(argument, cell);
            if (value == null) {
                continue;
            }
            if (value is ErrorValue2) {
                return value;
            }
            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.Double) {
                values[index] = (double)value;
            } else if (typeCode == System.TypeCode.String) {
                return ErrorValue2.Value;
            }
        }
        // Missing arguments count as 0 here, so leaving out both of the first two arguments also
        // gives the division error.
        if (values[0] == 0d && values[1] == 0d) {
            return ErrorValue2.DivisionByZero;
        }
        return FinancialFunctions.iie(values[0], values[1], values[2], values[3], values[4]);
    }

    /// <summary>
    /// Collects the arguments as EvaluateFiveValues does, with no extra guard, and passes the
    /// numbers to FinancialFunctions.ihx.
    /// </summary>
    private object EvaluateFiveValuesSimple(FormulaNode2 node, Cell3 cell) {
        object value;
        double[] values;
        values = new double[5];
        for (int index = 0; index < node.pdj().Count; ++index) {
            FormulaNode2 argument = (FormulaNode2)node.pdj()[index];
            value = Evaluate(argument, cell);
            if (value == null) {
                continue;
            }
            if (value is ErrorValue2) {
                return value;
            }
            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.Double) {
                values[index] = (double)value;
            } else if (typeCode == System.TypeCode.String) {
                return ErrorValue2.Value;
            }
        }
        return FinancialFunctions.ihx(values[0], values[1], values[2], values[3], values[4]);
    }

    /// <summary>
    /// Builds a running total over its arguments. Most kinds of value add 1, arrays add their
    /// numeric element count, and some numeric arguments add their own value instead. The argument
    /// count must be between 1 and 255.
    /// </summary>
    private object EvaluateAggregate2(FormulaNode2 node, Cell3 cell) {
        double total;
        object value;
        int index;
        FormulaNode2 argument;
        string text;
        System.TypeCode typeCode;
        byte token;
        // An argument count outside 1 to 255 is not returned as a cell error. It is thrown as a
        // RecordException whose message includes the text from aead().jsx() and the cell address.
        if (node.pdj() == null || node.pdj().Count == 0 || node.pdj().Count > 255) {
            throw new RecordException(ErrorCode.op_valuemissing, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("提供的参数不足，这里有一些编译器错误。", 9) + cell.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("筤฀", 9) + cell.Address());
        }
        total = 0d;
        for (index = 0; index < node.pdj().Count; ++index) {
            argument = (FormulaNode2)node.pdj()[index];
            value = Evaluate(argument, cell);
            if (value == null) {
                continue;
            }
            // Nulls were skipped above, so every value that reaches this switch has a type.
            typeCode = System.Type.GetTypeCode(value.GetType());
            switch (typeCode) {
            case System.TypeCode.Boolean:
            case System.TypeCode.DateTime:
                total++;
                break;
            case System.TypeCode.String:
                text = (string)value;
                // Text adds 1 only when TextHelper.ayjt accepts it; any other text adds nothing.
                if (TextHelper.ayjt(text)) {
                    total++;
                }
                break;
            case System.TypeCode.Double:
                // When the argument node has no token bytes, a number simply counts as 1.
                if (argument.pdh() == null || argument.pdh().Length <= 0) {
                    total++;
                    break;
                }
                // Only the first token byte decides the case. For example, a value of 5 whose
                // first token is one of the listed bytes adds 5 to the total, while the same 5
                // with any other first token adds 1.
                token = argument.pdh()[0];
                switch (token) {
                case 23:
                case 24:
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
                break;
            default:
                // An array adds JaggedArrayZalnenor.CountNumericElements of the whole array. Error
                // values add nothing here and, unlike in the other evaluators, do not stop the
                // loop.
                if (value is System.Array) {
                    total += JaggedArrayZalnenor.CountNumericElements(value);
                } else if (!(value is ErrorValue2)) {
                    total++;
                }
                break;
            }
        }
        return total;
    }
}
