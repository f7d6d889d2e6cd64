/*
 * Evaluates four spreadsheet functions for a formula node and its cell: a depreciation formula
 * over four scalars, a call that combines three scalars with an array of coefficients, a
 * record-filtering query over a table with a header row, and a call that pairs one rate with an
 * array of values. Each method reads its arguments from the node's Children() in fixed positions
 * and resolves them against the cell through ResolveValue or EvaluateOptionalArgument. Each method
 * returns the first ErrorValue2 it meets unchanged instead of a result. Numeric text is converted
 * through FormulaHelper with the document's xip() setting. The query method builds two static
 * name-to-kind tables in LookupTables on first use and reuses them afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator7 {
    /// <summary>
    /// Applies the sum-of-years'-digits formula (cost − salvage) × (life − period + 1) × 2 / (life
    /// × (life + 1)). Example: cost 10000, salvage 1000, life 5, period 1 gives 9000 × 5 × 2 / 30 =
    /// 3000; period 5 gives 600; period 6 fails the range check and returns Num.
    /// </summary>
    private object EvaluateProgression(DocumentNode A_0, Cell A_1) {
        DocumentNode costNode = (DocumentNode)A_0.Children()[0];
        DocumentNode salvageNode = (DocumentNode)A_0.Children()[1];
        DocumentNode lifeNode = (DocumentNode)A_0.Children()[2];
        DocumentNode periodNode = (DocumentNode)A_0.Children()[3];
        object costValue = ResolveValue(costNode, A_1);
        object salvageValue = ResolveValue(salvageNode, A_1);
        object lifeValue = ResolveValue(lifeNode, A_1);
        object periodValue = ResolveValue(periodNode, A_1);
        // A missing cost or salvage counts as zero, but a missing life has no default and yields
        // Div0 before any parsing.
        if (costValue == null)
            costValue = 0.0;
        if (salvageValue == null)
            salvageValue = 0.0;
        if (lifeValue == null)
            return ErrorValue2.Div0;
        // Arguments are parsed in the order cost, salvage, life, period, so when several are
        // invalid the earliest one's error is the one returned.
        costValue = FormulaHelper.ParseNumericText(costValue, Context.Document().xip());
        if (costValue is ErrorValue2)
            return costValue;
        salvageValue = FormulaHelper.ParseNumericText(salvageValue, Context.Document().xip());
        if (salvageValue is ErrorValue2)
            return salvageValue;
        lifeValue = FormulaHelper.ParseNumericText(lifeValue, Context.Document().xip());
        if (lifeValue is ErrorValue2)
            return lifeValue;
        periodValue = FormulaHelper.ParseNumericText(periodValue, Context.Document().xip());
        if (periodValue is ErrorValue2)
            return periodValue;
        // These casts assume ParseNumericText hands back either an ErrorValue2, already returned
        // above, or a boxed double.
        double cost = (double)costValue;
        double salvage = (double)salvageValue;
        double life = (double)lifeValue;
        double period = (double)periodValue;
        // A zero life is rejected here because it would make the denominator life × (life + 1)
        // zero.
        if (life == 0.0)
            return ErrorValue2.Div0;
        // Only periods past the last year are rejected: with life 5 any period of 6 or more
        // returns Num, while 5.5 still passes and gives a factor of 0.5.
        if (period >= life + 1.0)
            return ErrorValue2.Num;
        return (cost - salvage) * (life - period + 1.0) * 2.0 / (life * (life + 1.0));
    }

    /// <summary>
    /// Evaluates the first three arguments one at a time and stops at the first error, so a later
    /// argument is not evaluated when an earlier one fails. The fourth argument is resolved without
    /// the optional-argument path and flattened by ApplyElementwise before all four go to
    /// MathFunctions2.WeightedPowerSum.
    /// </summary>
    private object EvaluateMatrixFunction(DocumentNode A_0, Cell A_1) {
        object xValue = EvaluateOptionalArgument((DocumentNode)A_0.Children()[0], A_1);
        if (xValue is ErrorValue2)
            return xValue;
        double x = (double)xValue;
        object powerValue = EvaluateOptionalArgument((DocumentNode)A_0.Children()[1], A_1);
        if (powerValue is ErrorValue2)
            return powerValue;
        double power = (double)powerValue;
        object stepValue = EvaluateOptionalArgument((DocumentNode)A_0.Children()[2], A_1);
        if (stepValue is ErrorValue2)
            return stepValue;
        double step = (double)stepValue;
        object coefficientValue = ResolveValue((DocumentNode)A_0.Children()[3], A_1);
        // The cast at the return relies on ApplyElementwise yielding either an ErrorValue2 or a
        // double array here.
        object coefficients = FormulaHelper.ApplyElementwise(coefficientValue, A_1, Context.Document().xip(), true);
        if (coefficients is ErrorValue2)
            return coefficients;
        return MathFunctions2.WeightedPowerSum(x, power, step, (double[])coefficients);
    }

    /// <summary>
    /// Filters the data rows of a table by a criteria table, then counts, returns or aggregates one
    /// field of the rows that pass, with the operation chosen by the node's Name(). A_2 turns on
    /// counting of non-null matching field values before numeric parsing.
    /// </summary>
    private object EvaluateCriteriaFunction(DocumentNode A_0, Cell A_1, bool A_2) {
        // Passed with an empty string to RecordTableEnumerator.b to produce every function name
        // and operator string this method compares against.
        int stringKey = 16;
        object database = ResolveValue((DocumentNode)A_0.Children()[0], A_1);
        if (database == null)
            return ErrorValue2.Value;
        if (database is ErrorValue2)
            return database;
        // The database argument must resolve to a jagged array whose row 0 holds the column
        // headers.
        if (!(database is System.Array))
            return ErrorValue2.Value;
        object[][] records = (object[][])database;
        // A table with only its header row has no records to query and yields Value.
        if (records.Length == 1)
            return ErrorValue2.Value;

        object field = ResolveValue((DocumentNode)A_0.Children()[1], A_1);
        if (field == null)
            return ErrorValue2.Value;
        if (field is ErrorValue2)
            return field;
        int fieldIndex = -1;
        bool found = false;
        // Holds the upper-cased header texts, indexed like the database columns, so later header
        // comparisons ignore case; null header cells stay null.
        string[] headers = new string[records[0].Length];
        if (field is double)
        {
            // A numeric field is a 1-based column number truncated toward zero: 2 and 2.7 both
            // select index 1, while 0 or a number past the last column yields Value.
            fieldIndex = (int)ValueConverter.ToDouble(field) - 1;
            if (fieldIndex < 0 || fieldIndex >= records[0].Length)
                return ErrorValue2.Value;
            for (int index = 0; index < records[0].Length; index++)
            {
                if (records[0][index] != null)
                    headers[index] = records[0][index].ToString().ToUpper();
            }
        }
        else
        {
            // A text field is matched against the headers ignoring case; with duplicate headers
            // the first match wins because found stops later updates, while the loop still fills
            // every header.
            string fieldName = field.ToString().ToUpper();
            for (int index = 0; index < records[0].Length; index++)
            {
                if (records[0][index] == null)
                    continue;
                headers[index] = records[0][index].ToString().ToUpper();
                if (!found && headers[index] == fieldName)
                {
                    found = true;
                    fieldIndex = index;
                }
            }
            if (!found)
                return ErrorValue2.Value;
        }

        object criteria = ResolveValue((DocumentNode)A_0.Children()[2], A_1);
        if (criteria == null)
            return ErrorValue2.Value;
        if (criteria is ErrorValue2)
            return criteria;
        if (!(criteria is System.Array))
            return ErrorValue2.Value;
        object[][] criteriaRows = JaggedArrayUtil.CopyJaggedArray((object[][])criteria);
        // columnMap[c] is the database column index for criteria column c, taken from the first
        // database header equal to it ignoring case; any non-null criteria header with no match
        // yields Value, and null criteria headers are skipped.
        int[] columnMap = new int[criteriaRows[0].Length];
        for (int column = 0; column < criteriaRows[0].Length; column++)
        {
            if (criteriaRows[0][column] == null)
                continue;
            string header = criteriaRows[0][column].ToString().ToUpper();
            bool matched = false;
            for (int index = 0; index < headers.Length; index++)
            {
                if (headers[index] == header)
                {
                    columnMap[column] = index;
                    matched = true;
                    break;
                }
            }
            if (!matched)
                return ErrorValue2.Value;
        }

        // Rewrites each non-null criteria cell in rows 1 onward into a two-element array whose
        // index 0 is an operator string and index 1 the operand, the shape the matching loop casts
        // and reads.
        for (int rowIndex = 1; rowIndex < criteriaRows.Length; rowIndex++)
        {
            object[] row = criteriaRows[rowIndex];
            for (int column = 0; column < row.Length; column++)
            {
                if (row[column] == null)
                    continue;
                string text = row[column].ToString();
                // Text that opens with =, < or > carries its own operator, so SplitCriteria
                // produces the pair from it.
                if (text.Length > 0 && (text[0] == '=' || text[0] == '<' || text[0] == '>'))
                {
                    row[column] = CriteriaEvaluator.SplitCriteria(text);
                    continue;
                }
                // Other text is replaced by the ParseCellValue result when that result is non-null
                // and not an error; otherwise the original string stays as the operand.
                if (row[column] is string)
                {
                    object parsed = CriteriaEvaluator.ParseCellValue((string)row[column]);
                    if (parsed != null && !(parsed is ErrorValue2))
                        row[column] = parsed;
                }
                object[] condition = new object[2];
                condition[0] = RecordTableEnumerator.b("", stringKey);
                condition[1] = row[column];
                row[column] = condition;
            }
        }

        ArrayList values = new ArrayList();
        int nonEmptyCount = 0;
        // A record passes when any criteria row matches it, and a row matches only when every
        // non-null condition in it holds: rows combine with OR, cells within a row with AND. With
        // no criteria rows below the header, isMatch stays true and every record passes.
        for (int recordIndex = 1; recordIndex < records.Length; recordIndex++)
        {
            object[] record = records[recordIndex];
            if (record == null)
                continue;
            bool isMatch = true;
            for (int rowIndex = 1; rowIndex < criteriaRows.Length; rowIndex++)
            {
                object[] criteriaRow = criteriaRows[rowIndex];
                isMatch = true;
                for (int column = 0; column < criteriaRow.Length; column++)
                {
                    if (criteriaRow[column] == null)
                        continue;
                    object[] condition = (object[])criteriaRow[column];
                    // An error from comparing any condition ends the whole evaluation and becomes
                    // the result.
                    object result = CriteriaEvaluator.MatchObjects(records[recordIndex][columnMap[column]], condition[1], (string)condition[0], Context.Document().xip());
                    if (result is ErrorValue2)
                        return result;
                    if (!(bool)result)
                    {
                        isMatch = false;
                        break;
                    }
                }
                if (isMatch)
                    break;
            }
            if (!isMatch)
                continue;
            // Null field values in matching records are skipped, so they count toward neither
            // values nor nonEmptyCount.
            object value = record[fieldIndex];
            if (value == null)
                continue;
            if (A_2)
                nonEmptyCount++;
            // For the one name checked here raw values are kept and a second match returns Num at
            // once; for every other name the values are parsed as numbers, and those that fail
            // parsing are dropped without an error.
            if (A_0.Name() == RecordTableEnumerator.b("", stringKey))
            {
                values.Add(value);
                if (values.Count > 1)
                    return ErrorValue2.Num;
            }
            else
            {
                value = FormulaHelper.ParseNumericText(value, Context.Document().xip());
                if (!(value is ErrorValue2))
                    values.Add(value);
            }
        }

        string functionName = A_0.Name();
        int functionKind;
        if (functionName != null)
        {
            // This table is built once and cached in a static field; it maps eight names to kinds
            // 0 through 7, which decide how counts, single values and empty results are handled.
            if (LookupTables.LookupTable050 == null)
            {
                Dictionary<string, int> countKinds = new Dictionary<string, int>(8);
                countKinds.Add(RecordTableEnumerator.b("", stringKey), 0);
                countKinds.Add(RecordTableEnumerator.b("", stringKey), 1);
                countKinds.Add(RecordTableEnumerator.b("", stringKey), 2);
                countKinds.Add(RecordTableEnumerator.b("", stringKey), 3);
                countKinds.Add(RecordTableEnumerator.b("", stringKey), 4);
                countKinds.Add(RecordTableEnumerator.b("", stringKey), 5);
                countKinds.Add(RecordTableEnumerator.b("", stringKey), 6);
                countKinds.Add(RecordTableEnumerator.b("", stringKey), 7);
                LookupTables.LookupTable050 = countKinds;
            }
        }
        if (functionName != null && LookupTables.LookupTable050.TryGetValue(functionName, out functionKind))
        {
            // Kind 0 returns the number of collected values, kind 1 the non-null count (nonzero
            // only when A_2 is set), and kind 2 needs exactly one value and returns it
            // unconverted. Kinds 3 to 7 return Div0 when no values were collected and otherwise go
            // on to aggregation.
            switch (functionKind)
            {
                case 0:
                    return (double)values.Count;
                case 1:
                    return (double)nonEmptyCount;
                case 2:
                    if (values.Count == 0)
                        return ErrorValue2.Value;
                    if (values.Count > 1)
                        return ErrorValue2.Num;
                    return values[0];
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    if (values.Count == 0)
                        return ErrorValue2.Div0;
                    break;
                default:
                    if (values.Count == 0)
                        return 0.0;
                    break;
            }
        }
        else if (values.Count == 0)
        {
            // A name outside the first table returns 0.0 when nothing matched, rather than an
            // error.
            return 0.0;
        }

        // These casts rely on the numeric-parsing branch having kept only doubles.
        double[] numbers = new double[values.Count];
        for (int index = 0; index < values.Count; index++)
            numbers[index] = (double)values[index];

        string aggregateName = A_0.Name();
        if (aggregateName == null)
            return null;
        // The second cached table maps nine names to kinds 0 through 8, each choosing one
        // DistributionMath routine over the collected numbers; a name absent from it yields null
        // rather than an error value.
        if (LookupTables.LookupTable051 == null)
        {
            Dictionary<string, int> aggregateKinds = new Dictionary<string, int>(9);
            aggregateKinds.Add(RecordTableEnumerator.b("", stringKey), 0);
            aggregateKinds.Add(RecordTableEnumerator.b("", stringKey), 1);
            aggregateKinds.Add(RecordTableEnumerator.b("", stringKey), 2);
            aggregateKinds.Add(RecordTableEnumerator.b("", stringKey), 3);
            aggregateKinds.Add(RecordTableEnumerator.b("", stringKey), 4);
            aggregateKinds.Add(RecordTableEnumerator.b("", stringKey), 5);
            aggregateKinds.Add(RecordTableEnumerator.b("", stringKey), 6);
            aggregateKinds.Add(RecordTableEnumerator.b("", stringKey), 7);
            aggregateKinds.Add(RecordTableEnumerator.b("", stringKey), 8);
            LookupTables.LookupTable051 = aggregateKinds;
        }
        int aggregateKind;
        if (!LookupTables.LookupTable051.TryGetValue(aggregateName, out aggregateKind))
            return null;
        switch (aggregateKind)
        {
            case 0:
                return DistributionMath.StridedMean(numbers, 1, numbers.Length);
            case 1:
                return DistributionMath.Maximum(numbers);
            case 2:
                return DistributionMath.Minimum(numbers);
            case 3:
                return DistributionMath.Product(numbers);
            case 4:
                return DistributionMath.SampleStandardDeviation(numbers);
            case 5:
                return DistributionMath.PopulationStandardDeviation(numbers);
            case 6:
                return DistributionMath.SumIndexed(numbers);
            case 7:
                return DistributionMath.SampleVariance(numbers);
            case 8:
                return DistributionMath.PopulationVariance(numbers);
            default:
                return null;
        }
    }

    /// <summary>
    /// Resolves a scalar first argument and an array second argument, turns the array into doubles
    /// through ApplyElementwise, and passes both to FinancialFunctions.NetPresentValue. An error in
    /// the first argument is returned before the second is resolved.
    /// </summary>
    private object EvaluateScalarWithArray(DocumentNode A_0, Cell A_1) {
        object rate = EvaluateOptionalArgument((DocumentNode)A_0.Children()[0], A_1);
        if (rate is ErrorValue2)
            return rate;
        DocumentNode valuesNode = (DocumentNode)A_0.Children()[1];
        object values = ResolveValue(valuesNode, A_1);
        values = FormulaHelper.ApplyElementwise(values, A_1, Context.Document().xip(), true);
        if (values is ErrorValue2)
            return values;
        return FinancialFunctions.NetPresentValue((double)rate, (double[])values);
    }
}
