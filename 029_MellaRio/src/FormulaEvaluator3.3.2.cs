internal partial class FormulaEvaluator3 {
    /// <summary>
    /// Computes the sum-of-years'-digits depreciation for one period from four arguments: cost,
    /// salvage, life and period. All four arguments are evaluated before any check, so an error in
    /// a later argument is still reached only after the earlier ones convert cleanly.
    /// </summary>
    private object EvaluateRankStatistic(FormulaNode2 node, Cell3 cell) {
        double cost = default, salvage = default, life = default, period = default;
        FormulaNode2 costNode, salvageNode, lifeNode, periodNode;
        object costValue, salvageValue, lifeValue, periodValue;
        costNode = (FormulaNode2)node.GetArguments()[0];
        salvageNode = (FormulaNode2)node.GetArguments()[1];
        lifeNode = (FormulaNode2)node.GetArguments()[2];
        periodNode = (FormulaNode2)node.GetArguments()[3];
        costValue = Evaluate(costNode, cell);
        salvageValue = Evaluate(salvageNode, cell);
        lifeValue = Evaluate(lifeNode, cell);
        periodValue = Evaluate(periodNode, cell);
        // A blank cost or salvage counts as zero. A blank life cannot count as zero because it is
        // the divisor, so it returns the division-by-zero error straight away. A blank period gets
        // no default and goes to the converter as null.
        if (costValue == null) {
            costValue = 0d;
        }
        if (salvageValue == null) {
            salvageValue = 0d;
        }
        if (lifeValue == null) {
            return ErrorValue2.DivisionByZero;
        }
        // Each value goes through the same converter with the workbook's 1904 date flag, so dates
        // and numeric text become numbers. The first error found, in argument order, is returned.
        costValue = CellValueHelpers.FormatCellText(costValue, Context2.BookModel().IsDate1904());
        if (costValue is ErrorValue2) {
            return costValue;
        }
        salvageValue = CellValueHelpers.FormatCellText(salvageValue, Context2.BookModel().IsDate1904());
        if (salvageValue is ErrorValue2) {
            return salvageValue;
        }
        lifeValue = CellValueHelpers.FormatCellText(lifeValue, Context2.BookModel().IsDate1904());
        if (lifeValue is ErrorValue2) {
            return lifeValue;
        }
        periodValue = CellValueHelpers.FormatCellText(periodValue, Context2.BookModel().IsDate1904());
        if (periodValue is ErrorValue2) {
            return periodValue;
        }
        // These casts rely on the converter returning a double for every value that is not an
        // error.
        cost = (double)costValue;
        salvage = (double)salvageValue;
        life = (double)lifeValue;
        period = (double)periodValue;
        if (life != 0d) {
            // Periods past the end of the life are rejected. With life 5, period 6 gives the
            // number error, while period 5 is still accepted.
            if (period >= life + 1d) {
                return ErrorValue2.Number;
            }
            // Depreciable amount times remaining years, over the sum of years 1..life. Example:
            // cost 1000, salvage 100, life 5, period 1 gives 900*5*2/(5*6) = 300; period 5 gives
            // 900*1*2/30 = 60.
            return (cost - salvage) * (life - period + 1d) * 2d / (life * (life + 1d));
        }
        else {
            return ErrorValue2.DivisionByZero;
        }
    }
    /// <summary>
    /// Reads three scalar numbers (x, power, step) and a coefficient array, then passes them to the
    /// weighted power sum. Evaluation stops at the first argument that yields an error, so later
    /// arguments are not evaluated after it.
    /// </summary>
    private object EvaluateWithArguments(FormulaNode2 node, Cell3 cell) {
        double x = default, power = default, step = default;
        object coefficientsValue = default;
        object value;
        double[] coefficients;
        value = EvaluateOptionalNumber((FormulaNode2)node.GetArguments()[0], cell);
        if (value is ErrorValue2) {
            return value;
        }
        x = (double)value;
        value = EvaluateOptionalNumber((FormulaNode2)node.GetArguments()[1], cell);
        if (value is ErrorValue2) {
            return value;
        }
        power = (double)value;
        value = EvaluateOptionalNumber((FormulaNode2)node.GetArguments()[2], cell);
        if (value is ErrorValue2) {
            return value;
        }
        step = (double)value;
        coefficientsValue = Evaluate((FormulaNode2)node.GetArguments()[3], cell);
        // The fourth argument may be a range or an array, so it is flattened into a double array.
        // The 1904 flag is passed for date conversion, and conversion failures come back as an
        // error value.
        coefficientsValue = CellValueHelpers.ToNumericArray(coefficientsValue, cell, Context2.BookModel().IsDate1904(), true);
        if (coefficientsValue is ErrorValue2) {
            return coefficientsValue;
        }
        coefficients = (double[])coefficientsValue;
        return SpecialFunctions2.WeightedPowerSum(x, power, step, coefficients);
    }
    /// <summary>
    /// Evaluates a database-style function over a table whose first row holds the headers. It works
    /// in four stages: locate the field column, map the criteria headers to table columns, turn
    /// each criteria cell into an operator/operand pair, and filter the records. The matching field
    /// values are then reduced according to the function name.
    /// </summary>
    private object EvaluateLookupFunction(FormulaNode2 node, Cell3 cell, bool countNonBlank) {
        int stringKey = 6;
        object database = Evaluate((FormulaNode2)node.GetArguments()[0], cell);
        if (database == null) {
            return ErrorValue2.Value;
        }
        if (database is ErrorValue2) {
            return database;
        }
        if (!(database is System.Array)) {
            return ErrorValue2.Value;
        }
        // The database must be a jagged array. Row 0 is the header row, and records start at row
        // 1.
        object[][] records = (object[][])database;
        object field = Evaluate((FormulaNode2)node.GetArguments()[1], cell);
        if (field == null) {
            return ErrorValue2.Value;
        }
        if (field is ErrorValue2) {
            return field;
        }
        int fieldIndex = -1;
        bool found = false;
        // Upper-cased headers are filled in by both branches because the criteria headers are
        // matched against them later. Null header cells stay null and never match.
        string[] headers = new string[records[0].Length];
        if (field is double) {
            // A numeric field is a 1-based column number. Field 2 selects index 1, and 0 or
            // anything past the last column gives the value error.
            fieldIndex = (int)ValueConverter2.ToDouble(field) - 1;
            if (fieldIndex < 0 || fieldIndex >= records[0].Length) {
                return ErrorValue2.Value;
            }
            for (int i = 0; i < records[0].Length; i++) {
                if (records[0][i] != null) {
                    headers[i] = records[0][i].ToString().ToUpper();
                }
            }
        }
        else {
            // A text field is matched against the headers without regard to case, and the first
            // equal header wins.
            string fieldName = field.ToString().ToUpper();
            for (int i = 0; i < records[0].Length; i++) {
                if (records[0][i] == null) {
                    continue;
                }
                headers[i] = records[0][i].ToString().ToUpper();
                if (!found && headers[i] == fieldName) {
                    found = true;
                    fieldIndex = i;
                }
            }
            if (!found) {
                return ErrorValue2.Value;
            }
        }
        object criteria = Evaluate((FormulaNode2)node.GetArguments()[2], cell);
        if (criteria == null) {
            return ErrorValue2.Value;
        }
        if (criteria is ErrorValue2) {
            return criteria;
        }
        if (!(criteria is System.Array)) {
            return ErrorValue2.Value;
        }
        // The criteria are used through CloneJagged rather than in place, because the loops below
        // overwrite the criteria cells with condition pairs.
        object[][] conditions = JaggedArrayHelper.CloneJagged((object[][])criteria);
        // Maps each criteria column to a table column. A null criteria header is skipped and keeps
        // the default mapping 0.
        int[] columns = new int[conditions[0].Length];
        for (int column = 0; column < conditions[0].Length; column++) {
            if (conditions[0][column] == null) {
                continue;
            }
            string columnName = conditions[0][column].ToString().ToUpper();
            bool matched = false;
            for (int header = 0; header < headers.Length; header++) {
                if (headers[header] == columnName) {
                    columns[column] = header;
                    matched = true;
                    break;
                }
            }
            // If a criteria header names no table column, the result depends on the function name.
            // Code 0 gives the value error, codes 1 to 5 give division by zero, and a name missing
            // from the table gives 0.
            if (!matched) {
                string functionName = node.GetFunctionName();
                if (functionName == null) {
                    return 0d;
                }
                // The lookup table is built once and kept in a static field on FunctionTable, so
                // later calls reuse it.
                if (FunctionTable.MissingCriteriaResults == null) {
                    System.Collections.Generic.Dictionary<string, int> results = new System.Collections.Generic.Dictionary<string, int>(6);
                    results.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
                    results.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
                    results.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
                    results.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
                    results.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
                    results.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
                    FunctionTable.MissingCriteriaResults = results;
                }
                int resultCode;
                if (!FunctionTable.MissingCriteriaResults.TryGetValue(functionName, out resultCode)) {
                    return 0d;
                }
                switch (resultCode) {
                    case 0:
                        return ErrorValue2.Value;
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        return ErrorValue2.DivisionByZero;
                }
                return 0d;
            }
        }
        // Rewrites every non-null cell below the criteria header into a two-element array holding
        // an operator string and an operand. This is the shape the matching loop casts to.
        for (int row = 1; row < conditions.Length; row++) {
            object[] conditionRow = conditions[row];
            for (int column = 0; column < conditionRow.Length; column++) {
                if (conditions[row][column] == null) {
                    continue;
                }
                string text = conditions[row][column].ToString();
                // Text starting with '=', '<' or '>' is treated as an operator expression and
                // parsed into its pair as a whole.
                if (text[0] == '=' || text[0] == '<' || text[0] == '>') {
                    object[] condition = ValueComparer.ParseCondition(text);
                    conditions[row][column] = condition;
                    continue;
                }
                // Any other string is converted to a typed value if it parses without error.
                // Otherwise the original text is kept as the operand.
                if (conditions[row][column] is string) {
                    object parsed = ValueComparer.ParseValue((string)conditions[row][column]);
                    if (parsed != null && !(parsed is ErrorValue2)) {
                        conditions[row][column] = parsed;
                    }
                }
                object[] equality = new object[2];
                equality[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                equality[1] = conditions[row][column];
                // conditionRow is the same array as conditions[row], so this write replaces the
                // cell just read.
                conditionRow[column] = equality;
            }
        }
        System.Collections.ArrayList values = new System.Collections.ArrayList();
        int nonBlankCount = 0;
        // Criteria rows are combined with OR and the cells within a row with AND. A record is kept
        // once any row has all its non-null cells matching. If the criteria have only a header
        // row, matches stays true and every record passes.
        for (int recordIndex = 1; recordIndex < records.Length; recordIndex++) {
            object[] record = records[recordIndex];
            bool matches = true;
            for (int row = 1; row < conditions.Length; row++) {
                object[] conditionRow = conditions[row];
                matches = true;
                for (int column = 0; column < conditionRow.Length; column++) {
                    if (conditionRow[column] == null) {
                        continue;
                    }
                    object[] condition = (object[])conditionRow[column];
                    // Compares the record's value in the mapped column with the operand using the
                    // operator. A comparison error aborts the whole function rather than just
                    // skipping the record.
                    object result = ValueComparer.Matches(records[recordIndex][columns[column]], condition[1], (string)condition[0], Context2.BookModel().IsDate1904());
                    if (result is ErrorValue2) {
                        return result;
                    }
                    if (!(bool)result) {
                        matches = false;
                        break;
                    }
                }
                if (matches) {
                    break;
                }
            }
            if (!matches) {
                continue;
            }
            // Blank field values are skipped and never counted, even for the non-blank count.
            object value = record[fieldIndex];
            if (value == null) {
                continue;
            }
            if (countNonBlank) {
                nonBlankCount++;
            }
            // For this function name the raw value is kept unconverted, and a second match returns
            // the number error at once instead of scanning the remaining records.
            if (node.GetFunctionName() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                values.Add(value);
                if (values.Count > 1) {
                    return ErrorValue2.Number;
                }
            }
            else {
                // For every other function the value is converted to a number. Values that fail to
                // convert are dropped silently rather than reported.
                value = CellValueHelpers.FormatCellText(value, Context2.BookModel().IsDate1904());
                if (!(value is ErrorValue2)) {
                    values.Add(value);
                }
            }
        }
        string kindName = node.GetFunctionName();
        if (kindName != null) {
            if (FunctionTable.DatabaseFunctionKinds == null) {
                System.Collections.Generic.Dictionary<string, int> kinds = new System.Collections.Generic.Dictionary<string, int>(8);
                kinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
                kinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
                kinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
                kinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
                kinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
                kinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
                kinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
                kinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7);
                FunctionTable.DatabaseFunctionKinds = kinds;
            }
            int kind;
            // Kind 0 returns the count of converted values. Kind 1 returns nonBlankCount, which
            // stays 0 unless countNonBlank was passed. Kind 2 needs exactly one value. Kinds 3 to
            // 7 give division by zero when nothing matched and otherwise fall through to the
            // aggregates below.
            if (FunctionTable.DatabaseFunctionKinds.TryGetValue(kindName, out kind)) {
                switch (kind) {
                    case 0:
                        return (object)(double)values.Count;
                    case 1:
                        return (object)(double)nonBlankCount;
                    case 2:
                        if (values.Count == 0) {
                            return ErrorValue2.Value;
                        }
                        if (values.Count <= 1) {
                            return values[0];
                        }
                        return ErrorValue2.Number;
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        if (values.Count == 0) {
                            return ErrorValue2.DivisionByZero;
                        }
                        break;
                }
            }
        }
        // Names not handled above yield 0 when there are no values.
        if (values.Count == 0) {
            return (object)0d;
        }
        // This cast relies on the FormatCellText conversion having produced doubles. The
        // single-value path for kind 2 never reaches this point.
        double[] numbers = new double[values.Count];
        for (int index = 0; index < values.Count; index++) {
            numbers[index] = (double)values[index];
        }
        string aggregateName = node.GetFunctionName();
        if (aggregateName == null) {
            return null;
        }
        if (FunctionTable.AggregateFunctionKinds == null) {
            System.Collections.Generic.Dictionary<string, int> aggregates = new System.Collections.Generic.Dictionary<string, int>(9);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 8);
            FunctionTable.AggregateFunctionKinds = aggregates;
        }
        int aggregate;
        if (!FunctionTable.AggregateFunctionKinds.TryGetValue(aggregateName, out aggregate)) {
            return null;
        }
        // Aggregate codes 0 to 8 select mean, maximum, minimum, product, sample and population
        // standard deviation, sum, and sample and population variance. A name missing from the
        // aggregate table returns null.
        switch (aggregate) {
            case 0:
                return (object)DistributionFunctions.RangeMean(numbers, 1, numbers.Length);
            case 1:
                return (object)DistributionFunctions.Maximum(numbers);
            case 2:
                return (object)DistributionFunctions.Minimum(numbers);
            case 3:
                return (object)DistributionFunctions.Product(numbers);
            case 4:
                return DistributionFunctions.SampleStandardDeviation(numbers);
            case 5:
                return DistributionFunctions.PopulationStandardDeviation(numbers);
            case 6:
                return (object)DistributionFunctions.SumOfElements(numbers);
            case 7:
                return DistributionFunctions.SampleVariance(numbers);
            case 8:
                return DistributionFunctions.PopulationVariance(numbers);
        }
        return null;
    }
    /// <summary>
    /// Reads a rate and a flattened array of values, then returns the net present value computed
    /// from them. The rate is checked for an error before the values argument is evaluated.
    /// </summary>
    private object EvaluateBinaryNumeric(FormulaNode2 node, Cell3 cell) {
        object valuesResult = default;
        object rate;
        FormulaNode2 valuesNode;
        double[] values;
        rate = EvaluateOptionalNumber((FormulaNode2)node.GetArguments()[0], cell);
        if (rate is ErrorValue2) {
            return rate;
        }
        valuesNode = (FormulaNode2)node.GetArguments()[1];
        valuesResult = Evaluate(valuesNode, cell);
        // The values argument may be a range or an array, so it is converted to doubles using the
        // workbook's 1904 date setting. Conversion failures come back as an error value.
        valuesResult = CellValueHelpers.ToNumericArray(valuesResult, cell, Context2.BookModel().IsDate1904(), true);
        if (valuesResult is ErrorValue2) {
            return valuesResult;
        }
        else {
            values = (double[])valuesResult;
            return FinancialFunctions.NetPresentValue((double)rate, values);
        }
    }
}
