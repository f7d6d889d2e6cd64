/*
 * Evaluates a group of spreadsheet functions for the cell being computed. Each function method
 * evaluates its argument nodes through Evaluate against that cell, and returns the first
 * ErrorValue2 it meets as its result. It converts the remaining values to numbers or text and
 * passes them to a statistics, financial or engineering routine. The name-to-index table used by
 * EvaluateFunction is a static dictionary that is built on first use and shared by later calls.
 * Two helpers read range bounds from byte arrays, one relative to a cell and one as stored values.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Returns the k-th value of a numeric set, where the second argument gives k. With truncate
    /// the position is cut toward zero, otherwise it is rounded up: 2.3 gives 2 or 3 respectively.
    /// The same flag, negated, is passed to SortedDoubleList, which decides the ordering used.
    /// </summary>
    private object EvaluateNode(FormulaNode2 node, Cell3 cell, bool truncate)
    {
        // Exactly two arguments are required; any other count throws instead of returning an error
        // value, and the message includes the sheet name and cell address.
        if (node.GetArguments() == null || node.GetArguments().Count != 2)
        {
            throw new RecordException(ErrorCode.FormulaError, RecordTableEnumerator.Decode(";/ۼ٨ՄлǬ\u05cf\u05cfϖӂ|}N", 6) + cell.Workbook2().GetWorksheet().GetName() + RecordTableEnumerator.Decode(";/ۼ٨ՄлǬ\u05cf\u05cfӂӐ}N", 6) + cell.Address());
        }
        FormulaNode2 valuesNode = (FormulaNode2)node.GetArguments()[0];
        object values = Evaluate(valuesNode, cell);
        if (values != null)
        {
            if (values is ErrorValue2)
            {
                return values;
            }
            // A range reference is expanded into row arrays by EvaluateRange, so the array branch
            // below handles both ranges and literal arrays.
            if (values is CellRange5)
            {
                CellRange5 range = (CellRange5)values;
                values = EvaluateRange(node, range, cell);
            }
        }
        FormulaNode2 positionNode = (FormulaNode2)node.GetArguments()[1];
        object position = Evaluate(positionNode, cell);
        if (position is ErrorValue2)
        {
            return position;
        }
        if (values is object[][])
        {
            object[][] rows = (object[][])values;
            // A non-numeric position fails with Value here, but with Num on the scalar path
            // further down.
            if (!(position is double))
            {
                return ErrorValue2.Value;
            }
            int k;
            if (truncate)
            {
                k = (int)ValueConverter2.ToDouble(position);
            }
            else
            {
                k = (int)Math.Ceiling(ValueConverter2.ToDouble(position));
            }
            // A position of 0.5 gives k = 0 when truncated, which returns Num, but gives k = 1
            // when rounded up.
            if (k <= 0)
            {
                return ErrorValue2.Num;
            }
            // The column count of the first row is used for every row, and rows that are null are
            // skipped.
            object[] firstRow = rows[0];
            SortedDoubleList sorted = new SortedDoubleList(k, !truncate);
            for (int row = 0; row < rows.Length; row++)
            {
                if (rows[row] == null)
                {
                    continue;
                }
                for (int column = 0; column < firstRow.Length; column++)
                {
                    object item = rows[row][column];
                    // Only doubles enter the sorted list, so text, booleans and blanks inside the
                    // set are ignored rather than rejected.
                    if (item is double)
                    {
                        sorted.Insert((double)item);
                    }
                }
            }
            // If there are fewer numbers than k, for example three numbers and k = 4, the result
            // is Num.
            if (sorted.Count >= k)
            {
                return sorted[k - 1];
            }
            return ErrorValue2.Num;
        }
        // For a single scalar value, the only valid position is 1, and the result is that value.
        if (!(values is double))
        {
            return ErrorValue2.Num;
        }
        if (!(position is double))
        {
            return ErrorValue2.Num;
        }
        int single;
        if (truncate)
        {
            single = (int)ValueConverter2.ToDouble(position);
        }
        else
        {
            single = (int)Math.Ceiling(ValueConverter2.ToDouble(position));
        }
        if (single != 1)
        {
            return ErrorValue2.Num;
        }
        return values;
    }

    /// <summary>
    /// Bounds are resolved relative to the cell's row and column. data[10] and data[12] are passed
    /// as the extra argument for the first and last corner respectively, so each corner is read
    /// with its own byte.
    /// </summary>
    internal void ReadRangeBounds(Cell3 cell, byte[] data, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
    {
        firstRow = BitHelper.ReadIndex(data, 1, cell.GetRow(), data[10]);
        lastRow = BitHelper.ReadIndex(data, 5, cell.GetRow(), data[12]);
        firstColumn = BitHelper.ReadColumnIndex(data, 9, cell.GetColumn(), data[10]);
        lastColumn = BitHelper.ReadColumnIndex(data, 11, cell.GetColumn(), data[12]);
    }

    /// <summary>
    /// Rows are read as 32-bit integers at offset and offset + 4, in the machine's byte order, and
    /// columns are read through ReadIndex at offset + 8 and offset + 10. No cell position is
    /// involved.
    /// </summary>
    internal void ReadRangeBoundsAt(byte[] data, int offset, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
    {
        firstRow = BitConverter.ToInt32(data, offset);
        lastRow = BitConverter.ToInt32(data, offset + 4);
        firstColumn = BitHelper.ReadIndex(data, offset + 8);
        lastColumn = BitHelper.ReadIndex(data, offset + 10);
    }

    /// <summary>
    /// Takes three or four arguments. The first three are flattened from arrays to single values
    /// and turned into strings, with any error returned as soon as it appears.
    /// </summary>
    private object EvaluateSubstitute(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.GetArguments()[0];
        object value = Evaluate(argument, cell);
        value = CellValueHelpers.ToStringFromArray(value);
        if (value is ErrorValue2)
        {
            return value;
        }
        string text = value.ToString();
        argument = (FormulaNode2)node.GetArguments()[1];
        value = Evaluate(argument, cell);
        value = CellValueHelpers.ToStringFromArray(value);
        if (value is ErrorValue2)
        {
            return value;
        }
        string oldText = value.ToString();
        argument = (FormulaNode2)node.GetArguments()[2];
        value = Evaluate(argument, cell);
        value = CellValueHelpers.ToStringFromArray(value);
        if (value is ErrorValue2)
        {
            return value;
        }
        string newText = value.ToString();
        // Without a fourth argument, every occurrence is replaced.
        if (node.GetArguments().Count == 3)
        {
            return text.Replace(oldText, newText);
        }
        argument = (FormulaNode2)node.GetArguments()[3];
        value = Evaluate(argument, cell);
        // A boolean instance number is rejected before any numeric conversion is tried.
        if (value is bool)
        {
            return ErrorValue2.Value;
        }
        value = CellValueHelpers.FormatCellText(value, Context.BookModel().IsDate1904());
        if (value is ErrorValue2)
        {
            return value;
        }
        // The instance is truncated toward zero, so 2.9 selects the second occurrence; 0 or less
        // returns Value.
        int instance = (int)ValueConverter2.ToDouble(value);
        if (instance <= 0)
        {
            return ErrorValue2.Value;
        }
        int position = 0;
        // Each search starts just past the previous match. If fewer than instance matches exist,
        // the text is returned unchanged. Example: "a-b-c" with "-" to "+" and instance 2 finds
        // matches at 1 and 3, leaving position at 4, which gives "a-b" + "+" + "c".
        for (int i = 0; i < instance; i++)
        {
            int found = text.IndexOf(oldText, position);
            if (found == -1)
            {
                return text;
            }
            position = found + oldText.Length;
        }
        return text.Substring(0, position - oldText.Length) + newText + text.Substring(position);
    }

    /// <summary>
    /// Flattens all arguments into one list of numbers using the inclusion flags, then picks a
    /// statistical routine by function name. The first error met during collection becomes the
    /// result.
    /// </summary>
    private object EvaluateFunction(FormulaNode2 node, Cell3 cell, bool includeText, bool includeLogical, bool includeHidden, bool includeErrors)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < node.GetArguments().Count; i++)
        {
            object value = Evaluate((FormulaNode2)node.GetArguments()[i], cell);
            value = CellValueHelpers.CollectArrayValuesExtended(arrayList, value, cell, includeText, includeLogical, includeHidden, includeErrors, this.Context.BookModel().IsDate1904(), false);
            if (value != null && value is ErrorValue2)
            {
                return value;
            }
        }
        // Each collected item is unboxed as a double, so the collector must add only boxed
        // doubles.
        double[] array = new double[arrayList.Count];
        for (int i = 0; i < arrayList.Count; i++)
        {
            array[i] = (double)arrayList[i];
        }
        string name = node.GetFunctionName();
        if (name == null)
        {
            return null;
        }
        // Thirteen names map to indexes 0 to 12. The table is filled only while the static field
        // is null, and a name that is not in it returns null rather than an error.
        if (FunctionTable.FunctionIndexes == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
            dictionary.Add(RecordTableEnumerator.Decode("ɱȸ括水爼Ⴗ⠘⬚㨜㬞㰠㴢〤㼦", 2), 0);
            dictionary.Add(RecordTableEnumerator.Decode("ɱȸ括水爼Ⴗ⠘⬚㨜㬞㰠㴢〤〦", 2), 1);
            dictionary.Add(RecordTableEnumerator.Decode("ɱȸ括水爼Ⴗ⠘⬚㨜㬞㰠㴢〤㠦", 2), 2);
            dictionary.Add(RecordTableEnumerator.Decode("ɱȸ括水爼Ⴗ⠘⬚㨜㬞㰠㴢〤㤦", 2), 3);
            dictionary.Add(RecordTableEnumerator.Decode("ɱȸ括水爼Ⴗ⠘⬚㨜㬞㰠㴢〤㨦", 2), 4);
            dictionary.Add(RecordTableEnumerator.Decode("ɱȸ括水爼Ⴗ⠘⬚㨜㬞㰠㴢〤㬦", 2), 5);
            dictionary.Add(RecordTableEnumerator.Decode("ɱȸ括水爼Ⴗ⠘⬚㨜㬞㰠㴢〤㰦", 2), 6);
            dictionary.Add(RecordTableEnumerator.Decode("ɱȸ括水爼Ⴗ⠘⬚㨜㬞㰠㴢〤㴦", 2), 7);
            dictionary.Add(RecordTableEnumerator.Decode("ɱȸ括水爼Ⴗ⠘⬚㨜㬞㰠㴢〤〤Ʀ", 2), 8);
            dictionary.Add(RecordTableEnumerator.Decode("ɱȸ括水爼Ⴗ⠘⬚㨜㬞㰠㴢〤〤㤤", 2), 9);
            dictionary.Add(RecordTableEnumerator.Decode("ɱȸ括水爼Ⴗ⠘⬚㨜㬞㰠㴢〤〤㨤㬤", 2), 10);
            dictionary.Add(RecordTableEnumerator.Decode("ɱȸ括水爼Ⴗ⠘⬚㨜㬞㰠㴢〤〤⬤", 2), 11);
            dictionary.Add(RecordTableEnumerator.Decode("ɱȸ括水爼Ⴗ⠘⬚㨜㬞㰠㴢〤〤Ⱔ", 2), 12);
            FunctionTable.FunctionIndexes = dictionary;
        }
        int index;
        if (!FunctionTable.FunctionIndexes.TryGetValue(name, out index))
        {
            return null;
        }
        switch (index)
        {
            case 0:
                return DistributionFunctions.MeanAbsoluteDeviation(array);
            case 1:
                return DistributionFunctions.SumOfSquaredDeviations(array);
            case 2:
                return DistributionFunctions.HarmonicMean(array);
            case 3:
                return DistributionFunctions.Kurtosis(array);
            case 4:
            {
                // The multinomial path truncates each value toward zero, so 2.7 counts as 2.
                int[] integers = new int[array.Length];
                for (int i = 0; i < integers.Length; i++)
                {
                    integers[i] = (int)array[i];
                }
                return SpecialFunctions2.MultinomialCoefficient(integers);
            }
            case 5:
                return DistributionFunctions.Skewness(array);
            case 6:
                return DistributionFunctions.SampleStandardDeviation(array);
            case 7:
                return DistributionFunctions.PopulationStandardDeviation(array);
            case 8:
                return SpecialFunctions2.SumOfSquares(array);
            case 9:
            // Indexes 9 and 10 share sample variance, and 11 and 12 share population variance.
            case 10:
                return DistributionFunctions.SampleVariance(array);
            case 11:
            case 12:
                return DistributionFunctions.PopulationVariance(array);
            default:
                return null;
        }
    }

    /// <summary>
    /// The first five arguments are required. An empty argument counts as 0. The optional sixth
    /// argument is the factor, which defaults to 2.0, and the optional seventh is a no-switch flag,
    /// which defaults to false. All seven go to VariableDecliningBalance.
    /// </summary>
    private object EvaluateFinancial(FormulaNode2 node, Cell3 cell)
    {
        double[] array = new double[5];
        for (int i = 0; i < 5; i++)
        {
            object value = Evaluate((FormulaNode2)node.GetArguments()[i], cell);
            if (value == null)
            {
                array[i] = 0.0;
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            object converted = CellValueHelpers.ConvertCellValue(this.Context, value, false);
            if (converted is ErrorValue2)
            {
                return converted;
            }
            array[i] = (double)converted;
        }
        double factor = 2.0;
        if (node.GetArguments().Count > 5)
        {
            // The factor goes through EvaluateOptionalArgument instead of ConvertCellValue, and a
            // result that is not an error is unboxed directly as a double.
            object factorValue = EvaluateOptionalArgument((FormulaNode2)node.GetArguments()[5], cell);
            if (factorValue is ErrorValue2)
            {
                return factorValue;
            }
            factor = (double)factorValue;
        }
        bool noSwitch = false;
        if (node.GetArguments().Count > 6)
        {
            object switchValue = Evaluate((FormulaNode2)node.GetArguments()[6], cell);
            // The switch value is coerced with the workbook's 1900/1904 date setting before it is
            // read as a bool.
            switchValue = CellValueHelpers.ToBooleanValue(switchValue, this.Context.BookModel().IsDate1904());
            if (switchValue is ErrorValue2)
            {
                return switchValue;
            }
            noSwitch = (bool)switchValue;
        }
        return FinancialFunctions.VariableDecliningBalance(array[0], array[1], array[2], array[3], array[4], factor, noSwitch);
    }

    /// <summary>
    /// Sizes the array from the actual argument count. An empty argument becomes 0, except the
    /// fifth (months), which becomes 12.
    /// </summary>
    private object EvaluateDistribution(FormulaNode2 node, Cell3 cell)
    {
        double[] array = new double[node.GetArguments().Count];
        for (int i = 0; i < node.GetArguments().Count; i++)
        {
            object value = Evaluate((FormulaNode2)node.GetArguments()[i], cell);
            if (value != null)
            {
                if (value is ErrorValue2)
                {
                    return value;
                }
                object converted = CellValueHelpers.ConvertCellValue(this.Context, value, false);
                if (converted is ErrorValue2)
                {
                    return converted;
                }
                array[i] = (double)converted;
            }
            else
            {
                array[i] = 0.0;
                if (i == 4)
                {
                    array[4] = 12.0;
                }
            }
        }
        double cost = array[0];
        double salvage = array[1];
        double life = array[2];
        double period = array[3];
        double months;
        // With only four arguments there is no fifth slot, so months also falls back to 12 here.
        // Both paths give a default of 12.
        if (array.Length > 4)
        {
            months = array[4];
        }
        else
        {
            months = 12.0;
        }
        return FinancialFunctions.FixedDecliningBalance(cost, salvage, life, period, months);
    }

    /// <summary>
    /// Converts two numeric arguments, with empty ones counted as 0, and passes them as the real
    /// and imaginary parts to ComplexFromPartsWithSuffix.
    /// </summary>
    private object EvaluateTextFunction2(FormulaNode2 node, Cell3 cell)
    {
        double[] array = new double[2];
        for (int i = 0; i < 2; i++)
        {
            object value = Evaluate((FormulaNode2)node.GetArguments()[i], cell);
            if (value != null)
            {
                if (value is ErrorValue2)
                {
                    return value;
                }
                object converted = CellValueHelpers.ConvertCellValue(this.Context, value, false);
                if (converted is ErrorValue2)
                {
                    return converted;
                }
                array[i] = (double)converted;
            }
            else
            {
                array[i] = 0.0;
            }
        }
        string text = RecordTableEnumerator.Decode("@", 5);
        // A third argument that evaluates to null keeps the default suffix; any other value
        // replaces it by its string form.
        if (node.GetArguments().Count > 2)
        {
            object suffix = Evaluate((FormulaNode2)node.GetArguments()[2], cell);
            if (suffix != null)
            {
                if (suffix is ErrorValue2)
                {
                    return suffix;
                }
                text = suffix.ToString();
            }
        }
        return EngineeringFunctions.ComplexFromPartsWithSuffix(array[0], array[1], text);
    }

    /// <summary>
    /// Converts the first argument to a number, then takes the second and third arguments as the
    /// source and target unit strings. Errors in any of the three are returned before conversion.
    /// </summary>
    private object EvaluateTextWithNumber(FormulaNode2 node, Cell3 cell)
    {
        object value = Evaluate((FormulaNode2)node.GetArguments()[0], cell);
        value = CellValueHelpers.ConvertCellValue(this.Context, value, false);
        if (value is ErrorValue2)
        {
            return value;
        }
        double number = (double)value;
        // Unit arguments are not coerced; their ToString text is passed as is to ConvertUnits.
        value = Evaluate((FormulaNode2)node.GetArguments()[1], cell);
        if (value is ErrorValue2)
        {
            return value;
        }
        string fromUnit = value.ToString();
        value = Evaluate((FormulaNode2)node.GetArguments()[2], cell);
        if (value is ErrorValue2)
        {
            return value;
        }
        string toUnit = value.ToString();
        return EngineeringFunctions.ConvertUnits(number, fromUnit, toUnit);
    }
}
