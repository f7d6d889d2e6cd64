internal partial class FormulaEvaluator7 {
    /// <summary>
    /// Walks the node's children in order and, for each one, appends its resolved value to values
    /// and its formula text to texts. The text is rendered relative to the cell's row and column.
    /// It also appends the references read from the child's payload. A child therefore adds exactly
    /// one entry to values and one to texts, and at least one to references. When node has no
    /// children, all three lists are left unchanged.
    /// </summary>
    private void CollectArguments(DocumentNode node, Cell cell, System.Collections.ArrayList values, System.Collections.ArrayList texts, RecordList6 references) {
        if (node.Children() == null) {
            return;
        }
        for (int index = 0; index < node.Children().Count; index++) {
            DocumentNode child = (DocumentNode)node.Children()[index];
            object value = ResolveValue(child, cell);
            // Error results are stored in the form returned by CodeConverter.FormatToken, not as
            // ErrorValue2, so values never holds an ErrorValue2 produced here.
            if (value is ErrorValue2) {
                value = CodeConverter.FormatToken((ErrorValue2)value);
            }
            values.Add(value);
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            Context.Sheets().rfp().AppendTo(text, child, cell.Row(), cell.Column(), false);
            texts.Add(text.ToString());
            // A child without a payload still needs a placeholder, so that it contributes an entry
            // to references.
            if (child.Payload() == null) {
                references.Add(null);
                continue;
            }
            // The list size is taken before ReadRecord so that the code can tell whether the call
            // appended anything. The payload is passed whole, from index 0 through Length - 1.
            int count = references.Count;
            SerializerDispatch.ReadRecord(child.Payload(), 0, child.Payload().Length - 1, cell.Row(), cell.Column(), Context.Sheets(), cell.Context(), references, false, null, cell.Context().aect().jvp());
            // Adds one null when ReadRecord appended nothing, so every child with a payload still
            // contributes at least one entry.
            if (references.Count == count) {
                references.Add(null);
            }
        }
    }
    /// <summary>
    /// Expects exactly two children, a value and a format, and throws CriteriaException for any
    /// other count. The value is resolved first: errors are returned as they are and null becomes
    /// 0. Booleans return one of two fixed strings without reading the format at all. Strings are
    /// looked up through ResolveEntry, and types other than double, DateTime and string return
    /// their ToString. Only then is the format resolved and applied through CreateQuery. The
    /// convert flag records whether separators still need normalizing and whether a date conversion
    /// is allowed.
    /// </summary>
    private object CoerceValue(DocumentNode node, Cell cell) {
        if (node.Children() == null || node.Children().Count != 2) {
            throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.Address());
        }
        object value = ResolveValue((DocumentNode)node.Children()[0], cell);
        if (value is ErrorValue2) {
            return value;
        }
        if (value == null) {
            value = 0d;
        }
        bool convert = true;
        switch (System.Type.GetTypeCode(value.GetType())) {
            case System.TypeCode.Boolean:
                if ((bool)value) {
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
                }
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
            case System.TypeCode.Double:
                break;
            case System.TypeCode.DateTime:
                convert = false;
                break;
            case System.TypeCode.String: {
                string text = (string)value;
                Annotation entry = RecordParser3.ResolveEntry(text, Context.Document());
                if (entry == null) {
                    return text;
                }
                // A string that resolves to a Date entry is treated like a DateTime value: convert
                // becomes false, so the value skips both the date conversion and separator
                // normalization.
                convert = entry.GetKind() != ValueKind8.Date;
                if (entry.GetLabel() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) {
                    return text;
                }
                // From here on, the entry's value replaces the original text.
                value = entry.GetValue();
                break;
            }
            default:
                return value.ToString();
        }
        // The format child is only evaluated once the value has passed all its checks, so an error
        // in the value hides any error in the format.
        object format = ResolveValue((DocumentNode)node.Children()[1], cell);
        if (format == null) {
            return "";
        }
        if (format is ErrorValue2) {
            return format;
        }
        string pattern;
        switch (System.Type.GetTypeCode(format.GetType())) {
            case System.TypeCode.Boolean:
                // A boolean format is rejected with ErrorValue2.Value, while a numeric format is
                // used through its ToString as the pattern.
                return ErrorValue2.Value;
            case System.TypeCode.Double:
                pattern = format.ToString();
                break;
            case System.TypeCode.String:
                pattern = (string)format;
                break;
            default:
                return format.ToString();
        }
        // A date-like pattern applied to a value that is not already a date turns the serial
        // number into a date through FormatDetector.ToDateTimeValue, using the document's xip()
        // setting.
        if (System.Text.RegularExpressions.Regex.IsMatch(pattern, FormatHelper.DateTokenPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase) && convert) {
            // For these two patterns the result is the number of whole hours, truncated toward
            // zero. For example, 1.6 gives 1.6 × 24 = 38.4, which is returned as 38.
            if (pattern == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) || pattern == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) {
                return (double)(int)((double)value * 24d);
            }
            // Negative serial numbers cannot become dates, so they yield ErrorValue2.Value.
            if ((double)value < 0d) {
                return ErrorValue2.Value;
            }
            value = FormatDetector.ToDateTimeValue((double)value, Context.Document().xip());
            convert = false;
        }
        // Runs only when the value is neither a DateTime nor already converted to one.
        if (convert) {
            pattern = RecordParser3.NormalizeSeparators(pattern, Context.Document());
        }
        // The result is the query built from the value and pattern, passed through PadToWidth(0,
        // true).
        return RecordParser3.CreateQuery(value, pattern, Context.Document()).PadToWidth(0, true);
    }
    /// <summary>
    /// Reads a values grid (child 0), a dates grid (child 1) and an optional guess (child 2). Each
    /// grid is an array of row arrays, and both are flattened row by row into double arrays of
    /// equal length. Null cells stay 0, and DateTime cells become serial numbers. Both arrays and
    /// the guess are handed to ArrayCalculator.CalculateYield.
    /// </summary>
    private object BuildNumericArray(DocumentNode node, Cell cell) {
        object values = ResolveValue((DocumentNode)node.Children()[0], cell);
        object dates = ResolveValue((DocumentNode)node.Children()[1], cell);
        double guess = 0.1;
        // A guess that is missing, null or not a double leaves the default of 0.1.
        if (node.Children().Count == 3) {
            object guessValue = ResolveValue((DocumentNode)node.Children()[2], cell);
            if (guessValue != null && System.Type.GetTypeCode(guessValue.GetType()) == System.TypeCode.Double) {
                guess = (double)guessValue;
            }
        }
        if (values == null || dates == null) {
            return ErrorValue2.NotAvailable;
        }
        // Checks run in a fixed order. An error in values is returned first. If neither argument
        // is an array the result is NotAvailable, and any other mismatch gives Num.
        if (!(values is System.Array)) {
            if (values is ErrorValue2) {
                return values;
            }
            if (!(dates is System.Array)) {
                return ErrorValue2.NotAvailable;
            }
            return ErrorValue2.Num;
        }
        if (!(dates is System.Array)) {
            if (dates is ErrorValue2) {
                return dates;
            }
            return ErrorValue2.Num;
        }
        System.Array valueRows = (System.Array)values;
        int rowCount = valueRows.Length;
        // The column count comes from the first row, and each later row is read with that same
        // width.
        int columnCount = ((System.Array)valueRows.GetValue(0)).Length;
        double[] valueNumbers = new double[rowCount * columnCount];
        for (int row = 0; row < rowCount; row++) {
            System.Array valueRow = (System.Array)valueRows.GetValue(row);
            for (int column = 0; column < columnCount; column++) {
                object item = valueRow.GetValue(column);
                if (item == null) {
                    continue;
                }
                switch (System.Type.GetTypeCode(item.GetType())) {
                    case System.TypeCode.Double:
                        // Cells are stored row-major. With 2 columns, row 1, column 0 lands at
                        // index 2.
                        valueNumbers[row * columnCount + column] = (double)item;
                        break;
                    case System.TypeCode.DateTime:
                        valueNumbers[row * columnCount + column] = FormatDetector.ToSerialDate((System.DateTime)item, Context.Document().xip());
                        break;
                    default:
                        // Any cell that is not a number or date makes the whole call return
                        // ErrorValue2.Value.
                        return ErrorValue2.Value;
                }
            }
        }
        System.Array dateRows = (System.Array)dates;
        // The shape check runs only after values has been converted, so a bad value cell returns
        // Value even when the shapes differ.
        if (dateRows.Length != rowCount) {
            return ErrorValue2.Num;
        }
        // Only the first row's length is compared with the values grid.
        if (((System.Array)dateRows.GetValue(0)).Length != columnCount) {
            return ErrorValue2.Num;
        }
        double[] dateNumbers = new double[valueNumbers.Length];
        for (int row = 0; row < rowCount; row++) {
            System.Array dateRow = (System.Array)dateRows.GetValue(row);
            for (int column = 0; column < columnCount; column++) {
                object item = dateRow.GetValue(column);
                if (item == null) {
                    continue;
                }
                switch (System.Type.GetTypeCode(item.GetType())) {
                    case System.TypeCode.Double:
                        dateNumbers[row * columnCount + column] = (double)item;
                        break;
                    case System.TypeCode.DateTime:
                        dateNumbers[row * columnCount + column] = FormatDetector.ToSerialDate((System.DateTime)item, Context.Document().xip());
                        break;
                    default:
                        return ErrorValue2.Value;
                }
            }
        }
        ArrayCalculator calculator = new ArrayCalculator();
        return calculator.CalculateYield(valueNumbers, dateNumbers, guess);
    }
    /// <summary>
    /// Parses the rate (child 0), then resolves values (child 1) and dates (child 2). Errors are
    /// returned in that order before any type checks. Values must be an array, or the result is
    /// Num. The parsed amounts and dates are collected into two lists, which go to
    /// StatisticsFunctions.XirrNetPresentValue.
    /// </summary>
    private object ComputeArrayResult(DocumentNode node, Cell cell) {
        object rateValue = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().xip());
        if (!(rateValue is double)) {
            return rateValue;
        }
        double rate = (double)rateValue;
        object values = ResolveValue((DocumentNode)node.Children()[1], cell);
        if (values is ErrorValue2) {
            return values;
        }
        object dates = ResolveValue((DocumentNode)node.Children()[2], cell);
        if (dates is ErrorValue2) {
            return dates;
        }
        System.Collections.ArrayList valueList = new System.Collections.ArrayList();
        System.Collections.ArrayList dateList = new System.Collections.ArrayList();
        if (!(values is System.Array)) {
            return ErrorValue2.Num;
        }
        System.Array valueRows = (System.Array)values;
        // With a scalar date, values must be a single row. Only a row with exactly one cell adds
        // an amount; a wider row leaves valueList empty while dateList holds one date. This date
        // is not floored.
        if (!(dates is System.Array)) {
            object date = FormulaHelper.ParseNumericText(dates, Context.Document().xip());
            if (!(date is double)) {
                return date;
            }
            dateList.Add(date);
            if (valueRows.Length != 1) {
                return ErrorValue2.Num;
            }
            System.Array valueRow = (System.Array)valueRows.GetValue(0);
            if (valueRow.Length == 1) {
                object item = FormulaHelper.ParseNumericText(valueRow.GetValue(0), Context.Document().xip());
                if (!(item is double)) {
                    return item;
                }
                valueList.Add(item);
            }
            return StatisticsFunctions.XirrNetPresentValue(rate, valueList, dateList);
        }
        System.Array dateRows = (System.Array)dates;
        // Differing row counts give Num, and differing first-row widths give Value.
        if (valueRows.Length != dateRows.Length) {
            return ErrorValue2.Num;
        }
        if (((System.Array)valueRows.GetValue(0)).Length != ((System.Array)dateRows.GetValue(0)).Length) {
            return ErrorValue2.Value;
        }
        for (int row = 0; row < valueRows.Length; row++) {
            System.Array valueRow = (System.Array)valueRows.GetValue(row);
            System.Array dateRow = (System.Array)dateRows.GetValue(row);
            for (int column = 0; column < valueRow.Length; column++) {
                object item = valueRow.GetValue(column);
                // Empty cells are not skipped here as they are in BuildNumericArray; a null amount
                // or date returns Value.
                if (item == null) {
                    return ErrorValue2.Value;
                }
                item = FormulaHelper.ParseNumericText(item, Context.Document().xip());
                if (!(item is double)) {
                    return item;
                }
                valueList.Add(item);
                object date = dateRow.GetValue(column);
                if (date == null) {
                    return ErrorValue2.Value;
                }
                date = FormulaHelper.ParseNumericText(date, Context.Document().xip());
                if (!(date is double)) {
                    return date;
                }
                // Dates are truncated to whole days, so 45000.75 is added as 45000.
                dateList.Add(System.Math.Floor((double)date));
            }
        }
        return StatisticsFunctions.XirrNetPresentValue(rate, valueList, dateList);
    }
    /// <summary>
    /// Accepts two or three children and throws otherwise. Start and end are parsed and floored to
    /// whole days. The optional basis defaults to 0 and is truncated to an int, so 1.9 becomes 1.
    /// Each basis returns a non-negative fraction, because the earlier date is always passed first
    /// or an absolute difference is taken. Unknown bases give Num.
    /// </summary>
    private object EvaluateYearFraction(DocumentNode node, Cell cell) {
        if (node.Children() == null || node.Children().Count < 2 || node.Children().Count > 3) {
            throw new CriteriaException(StatusCode.Value, (MellaRio.Core.Spreadsheet.Formula.Implementation.ArrayResizingEventArgs.b("🊢寤㻦", 148) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Formula.Implementation.ArrayResizingEventArgs.b("🊢寤㻦", 148) + cell.Address()));
        }
        object startValue = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().xip());
        if (!(startValue is double)) {
            return startValue;
        }
        double start = System.Math.Floor((double)startValue);
        object endValue = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().xip());
        if (!(endValue is double)) {
            return endValue;
        }
        double end = System.Math.Floor((double)endValue);
        int basis = 0;
        if (node.Children().Count == 3) {
            object basisValue = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().xip());
            if (!(basisValue is double)) {
                return basisValue;
            }
            basis = (int)ValueConverter.ToDouble(basisValue);
        }
        // Bases 0 and 4 both use YearFraction30360 divided by 360 and differ only in its boolean
        // flag. Basis 1 divides the actual day count by YearFractionActualActual.
        switch (basis) {
            case 0:
                if (start < end) {
                    return DateArithmetic.YearFraction30360(start, end, false, Context.Document().xip()) / 360d;
                }
                if (start > end) {
                    return DateArithmetic.YearFraction30360(end, start, false, Context.Document().xip()) / 360d;
                }
                // Equal dates return 0 directly, without calling DateArithmetic.
                return 0d;
            case 1:
                if (start < end) {
                    return (end - start) / DateArithmetic.YearFractionActualActual(start, end, Context.Document().xip());
                }
                if (start > end) {
                    return (start - end) / DateArithmetic.YearFractionActualActual(end, start, Context.Document().xip());
                }
                return 0d;
            case 2:
                return System.Math.Abs(start - end) / 360d;
            case 3:
                // For example, 730 days apart under basis 3 gives 730 / 365 = 2.0.
                return System.Math.Abs(start - end) / 365d;
            case 4:
                if (start < end) {
                    return DateArithmetic.YearFraction30360(start, end, true, Context.Document().xip()) / 360d;
                }
                if (start > end) {
                    return DateArithmetic.YearFraction30360(end, start, true, Context.Document().xip()) / 360d;
                }
                return 0d;
            default:
                return ErrorValue2.Num;
        }
    }
}
