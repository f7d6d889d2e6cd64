/*
 * Evaluates a function over a table whose first row holds column headers. EvaluateArray picks one
 * field column, turns a second table into match conditions, collects that field's values from
 * matching rows, and reduces them in the way the node's function name selects. The name is looked
 * up in three tables that are built on first use and kept in shared LookupTables fields.
 * EvaluateSingle is separate: it evaluates a start value and a list of amounts and passes them to
 * NetPresentValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator3
{
    private object EvaluateArray(DocumentNode node, Cell cell, bool countValues)
    {
        // Every RecordTableEnumerator.b call below takes this key, including those producing the
        // names compared with node.Name().
        int stringKey = 11;

        // Child 0 must evaluate to an array of rows. Null or a non-array gives the Value error,
        // and an error value is passed on unchanged.
        object database = EvaluateToken((DocumentNode)node.Children()[0], cell);
        if (database == null)
        {
            return ErrorValue2.Value;
        }
        if (database is ErrorValue2)
        {
            return database;
        }
        if (!(database is Array))
        {
            return ErrorValue2.Value;
        }

        // Row 0 of the table is its header row. Data rows start at index 1 in the matching loop.
        object[][] rows = (object[][])database;
        object field = EvaluateToken((DocumentNode)node.Children()[1], cell);
        if (field == null)
        {
            return ErrorValue2.Value;
        }
        if (field is ErrorValue2)
        {
            return field;
        }

        int fieldIndex = -1;
        bool found = false;
        // Upper-cased header texts are filled in on both branches because criteria headers are
        // mapped against them later. Null headers stay null and never match a criteria header.
        string[] headers = new string[rows[0].Length];
        if (field is double)
        {
            // A numeric field is a 1-based column number. For example, 2 gives index 1. Zero, a
            // negative number, or a number past the header count gives the Value error.
            fieldIndex = (int)ValueConverter.ToDouble(field) - 1;
            if (fieldIndex < 0 || fieldIndex >= rows[0].Length)
            {
                return ErrorValue2.Value;
            }
            for (int i = 0; i < rows[0].Length; i++)
            {
                if (rows[0][i] != null)
                {
                    headers[i] = rows[0][i].ToString().ToUpper();
                }
            }
        }
        else
        {
            // A text field is compared with each header ignoring case. The found flag keeps the
            // first matching column when headers repeat, and no match gives the Value error.
            string fieldName = field.ToString().ToUpper();
            for (int i = 0; i < rows[0].Length; i++)
            {
                if (rows[0][i] == null)
                {
                    continue;
                }
                headers[i] = rows[0][i].ToString().ToUpper();
                if (!found && headers[i] == fieldName)
                {
                    found = true;
                    fieldIndex = i;
                }
            }
            if (!found)
            {
                return ErrorValue2.Value;
            }
        }

        // Child 2 is the criteria table. Its first row names table columns and each later row
        // holds conditions.
        object criteria = EvaluateToken((DocumentNode)node.Children()[2], cell);
        if (criteria == null)
        {
            return ErrorValue2.Value;
        }
        if (criteria is ErrorValue2)
        {
            return criteria;
        }
        if (!(criteria is Array))
        {
            return ErrorValue2.Value;
        }

        // Criteria cells are rewritten in place below, so the work is done on the array returned
        // by CopyJaggedArray rather than the evaluated one.
        object[][] criteriaRows = JaggedArrayUtil.CopyJaggedArray((object[][])criteria);
        // columnMap translates each criteria column to the index of the table column whose header
        // matches it.
        int[] columnMap = new int[criteriaRows[0].Length];
        for (int column = 0; column < criteriaRows[0].Length; column++)
        {
            if (criteriaRows[0][column] == null)
            {
                continue;
            }
            string header = criteriaRows[0][column].ToString().ToUpper();
            bool matched = false;
            for (int x = 0; x < headers.Length; x++)
            {
                if (headers[x] == header)
                {
                    columnMap[column] = x;
                    matched = true;
                    break;
                }
            }
            if (matched)
            {
                continue;
            }

            // A criteria header that matches no table header ends evaluation with a result chosen
            // by function name. Kind 0 gives the Value error, kinds 1 to 5 give DivisionByZero,
            // and a name not in the table gives 0.
            string functionName = node.Name();
            if (functionName == null)
            {
                return 0d;
            }
            // The table is built only when the shared field is still null, then reused by every
            // later call.
            if (LookupTables.LookupTable073 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(6);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
                LookupTables.LookupTable073 = table;
            }
            int missingKind;
            if (!LookupTables.LookupTable073.TryGetValue(functionName, out missingKind))
            {
                return 0d;
            }
            switch (missingKind)
            {
                case 0:
                    return ErrorValue2.Value;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    return ErrorValue2.DivisionByZero;
                default:
                    return 0d;
            }
        }

        for (int y = 1; y < criteriaRows.Length; y++)
        {
            object[] criteriaRow = criteriaRows[y];
            for (int column = 0; column < criteriaRow.Length; column++)
            {
                if (criteriaRows[y][column] == null)
                {
                    continue;
                }
                string text = criteriaRows[y][column].ToString();
                // Text starting with '=', '<' or '>' is split by SplitCriteria into the pair form
                // read later. The matching loop casts each condition to object[], taking element 0
                // as the operator string and element 1 as the operand.
                if (text[0] == '=' || text[0] == '<' || text[0] == '>')
                {
                    criteriaRows[y][column] = CriteriaEvaluator.SplitCriteria(text);
                    continue;
                }
                // Other strings are replaced by their parsed cell value unless parsing gives null
                // or an error, in which case the original text is kept.
                if (criteriaRows[y][column] is string)
                {
                    object parsed = CriteriaEvaluator.ParseCellValue((string)criteriaRows[y][column]);
                    if (parsed != null && !(parsed is ErrorValue2))
                    {
                        criteriaRows[y][column] = parsed;
                    }
                }
                // Plain values are wrapped as an operator/operand pair so the matching loop can
                // treat every condition the same way.
                object[] condition = new object[2];
                condition[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                condition[1] = criteriaRows[y][column];
                criteriaRows[y][column] = condition;
            }
        }

        ArrayList values = new ArrayList();
        int count = 0;
        for (int rowIndex = 1; rowIndex < rows.Length; rowIndex++)
        {
            object[] row = rows[rowIndex];
            bool matches = true;
            // Criteria rows are alternatives: a table row matches if all non-null conditions of
            // any one criteria row hold. A criteria row with no conditions matches everything.
            // With only the header row, the loop never runs, so matches stays true and every row
            // is taken.
            for (int criteriaIndex = 1; criteriaIndex < criteriaRows.Length; criteriaIndex++)
            {
                object[] conditions = criteriaRows[criteriaIndex];
                matches = true;
                for (int column = 0; column < conditions.Length; column++)
                {
                    if (conditions[column] == null)
                    {
                        continue;
                    }
                    object[] condition = (object[])conditions[column];
                    // Each test compares the row's cell in the mapped column with the operand
                    // using the operator. A document setting from xip() is passed along, and an
                    // error result aborts the whole evaluation.
                    object result = CriteriaEvaluator.MatchObjects(rows[rowIndex][columnMap[column]], condition[1], (string)condition[0], Context.Document().xip());
                    if (result is ErrorValue2)
                    {
                        return result;
                    }
                    if (!(bool)result)
                    {
                        matches = false;
                        break;
                    }
                }
                if (matches)
                {
                    break;
                }
            }
            if (!matches)
            {
                continue;
            }

            // A null field value is neither counted nor collected.
            object value = row[fieldIndex];
            if (value == null)
            {
                continue;
            }
            // count includes every matched non-null value, even ones dropped below for failing
            // numeric parsing. It stays 0 when countValues is false.
            if (countValues)
            {
                count++;
            }
            // For this one function name, the raw value is kept without conversion, and a second
            // matching value gives the Number error at once.
            if (node.Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                values.Add(value);
                if (values.Count > 1)
                {
                    return ErrorValue2.Number;
                }
            }
            else
            {
                // Values that ParseNumericText turns into errors are silently left out of the
                // collected list.
                value = FormulaHelper.ParseNumericText(value, Context.Document().xip());
                if (!(value is ErrorValue2))
                {
                    values.Add(value);
                }
            }
        }

        string resultName = node.Name();
        if (resultName != null)
        {
            // Result kinds: 0 returns how many values were collected and 1 returns count. Kind 2
            // returns the only value, giving the Value error for none and the Number error for
            // several. Kinds 3 to 7 give DivisionByZero when nothing was collected and otherwise
            // fall through to the aggregation.
            if (LookupTables.LookupTable074 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(8);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7);
                LookupTables.LookupTable074 = table;
            }
            int resultKind;
            if (LookupTables.LookupTable074.TryGetValue(resultName, out resultKind))
            {
                switch (resultKind)
                {
                    case 0:
                        return (double)values.Count;
                    case 1:
                        return (double)count;
                    case 2:
                        if (values.Count == 0)
                        {
                            return ErrorValue2.Value;
                        }
                        if (values.Count > 1)
                        {
                            return ErrorValue2.Number;
                        }
                        return values[0];
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        if (values.Count == 0)
                        {
                            return ErrorValue2.DivisionByZero;
                        }
                        break;
                }
            }
        }

        // Any other name with no collected values gives 0 rather than an error.
        if (values.Count == 0)
        {
            return 0d;
        }

        double[] numbers = new double[values.Count];
        for (int i = 0; i < values.Count; i++)
        {
            // The cast expects every collected value to be a boxed double, as the numeric parsing
            // branch produces.
            numbers[i] = (double)values[i];
        }

        string aggregateName = node.Name();
        if (aggregateName == null)
        {
            return null;
        }
        // The aggregation table maps a name to one of nine reductions. A name that is not in it,
        // or a null name, yields null.
        if (LookupTables.LookupTable075 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(9);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 8);
            LookupTables.LookupTable075 = table;
        }
        int aggregate;
        if (!LookupTables.LookupTable075.TryGetValue(aggregateName, out aggregate))
        {
            return null;
        }
        switch (aggregate)
        {
            case 0:
                // The mean is taken with a stride of 1 over the full length, so every collected
                // number is used.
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

    private object EvaluateSingle(DocumentNode node, Cell cell)
    {
        // The first argument is evaluated by EvaluateStartDate and returned at once if it is an
        // error. Otherwise it is cast to double and becomes NetPresentValue's first argument.
        object start = EvaluateStartDate((DocumentNode)node.Children()[0], cell);
        if (start is ErrorValue2)
        {
            return start;
        }
        DocumentNode argument = (DocumentNode)node.Children()[1];
        object values = EvaluateToken(argument, cell);
        // The second argument is converted element by element using the document setting from
        // xip(). After the error check, the result is cast to an array of doubles holding the
        // amounts.
        values = FormulaHelper.ApplyElementwise(values, cell, Context.Document().xip(), true);
        if (values is ErrorValue2)
        {
            return values;
        }
        double[] amounts = (double[])values;
        return FinancialFunctions.NetPresentValue((double)start, amounts);
    }
}
