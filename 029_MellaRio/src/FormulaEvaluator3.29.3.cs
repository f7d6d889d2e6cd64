/*
 * Evaluates three spreadsheet functions from parsed formula nodes: picking the k-th smallest or
 * largest number, computing a coded aggregate over ranges and values, and substituting text. Each
 * method evaluates its child nodes in order through EvaluateArgument. When an argument yields an
 * ErrorValue3, the method returns it as the result. The one exception is the argument-count check
 * in EvaluateNode, which throws instead. Dates are turned into serial numbers using the date
 * system of the workbook held by Context2. Results come back as boxed objects: doubles, strings or
 * error values.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Returns the k-th smallest number when smallest is true, otherwise the k-th largest. The
    /// first child gives the values and the second gives k.
    /// </summary>
    private object EvaluateNode(SpreadsheetNode unit, EvaluationContext2 parameters, bool smallest)
    {
        object values, position;
        object[][] matrix;
        object[] args;
        ArrayList sorted;
        object value;
        int k, rrr, ccc;

        // A wrong argument count throws rather than returning an error value. The message names
        // the worksheet and the cell being evaluated.
        if (unit.Children() == null || unit.Children().Count != 2)
            throw new FormulaException3(ErrorCode.ArgumentCount, FormulaConsts.SFIA_NOT_FOUND +
                parameters.GetRow().GetWorksheet().GetName() + FormulaConsts.SFIA_ON + parameters.GetCellName());

        values = EvaluateArgument((SpreadsheetNode)unit.Children()[0], parameters);
        if (values is ErrorValue3)
            return values;

        position = EvaluateArgument((SpreadsheetNode)unit.Children()[1], parameters);
        if (position is ErrorValue3)
            return position;

        // An array argument takes the ranking path. A scalar falls through to the check below.
        if (values is object[][])
        {
            matrix = (object[][])values;
            if (!(position is double))
                return ErrorValue3.Value;

            // k is truncated for the smallest case but rounded up for the largest case. For
            // example, a position of 2.3 gives k = 2 for smallest and k = 3 for largest.
            if (smallest)
                k = (int)NumberConverter.ToDouble(position);
            else
                k = (int)Math.Ceiling(NumberConverter.ToDouble(position));
            if (k <= 0)
                return ErrorValue3.Num;

            // The width of the first row sets the column count scanned in every row.
            args = matrix[0];
            sorted = new ArrayList();
            for (rrr = 0; rrr < matrix.Length; rrr++)
            {
                if (matrix[rrr] == null)
                    continue;
                for (ccc = 0; ccc < args.Length; ccc++)
                {
                    value = matrix[rrr][ccc];
                    // Text, booleans and errors inside the array are silently left out of the
                    // ranking.
                    if (value is double)
                        sorted.Add(value);
                }
            }

            // The list is sorted ascending, so the largest case indexes from the end. With values
            // {3,1,2} and k = 1, sorted is [1,2,3], so smallest returns 1 and largest returns
            // sorted[2], which is 3.
            sorted.Sort();
            if (k > sorted.Count)
                return ErrorValue3.Num;

            if (smallest)
                return sorted[k - 1];
            else
                return sorted[sorted.Count - k];
        }

        // A single number counts as a one-element list, so only k = 1 returns it. Any other k
        // gives #NUM, and so does a non-numeric value or position.
        if (!(values is double) || !(position is double))
            return ErrorValue3.Num;

        if (smallest)
            k = (int)NumberConverter.ToDouble(position);
        else
            k = (int)Math.Ceiling(NumberConverter.ToDouble(position));
        if (k != 1)
            return ErrorValue3.Num;
        return values;
    }

    /// <summary>
    /// Computes an aggregate chosen by a numeric code in the first child over all later children.
    /// Codes 2 and 3 count items, and the other codes feed the gathered numbers to a statistics
    /// routine.
    /// </summary>
    private object CollectValues(SpreadsheetNode unit, EvaluationContext2 parameters)
    {
        object value, arg, element;
        int function, count, i;
        bool ignoreHidden;
        ArrayList values;
        double[] numbers;
        double[][] grid;
        int rowFirst, rowLast, columnFirst, columnLast, rowIndex, columnIndex, width;
        CellAnchor range;
        WorkbookContext book;
        Worksheet2 sheet;
        Row2 row;
        EvaluationContext2 cell;
        Array rows, items;

        value = EvaluateArgument((SpreadsheetNode)unit.Children()[0], parameters);
        value = ValueConverter.ToNumberValue(value, Context2.GetWorkbook().GetDateSystem());
        if (value is ErrorValue3)
            return value;

        function = (int)NumberConverter.ToDouble(value);
        ignoreHidden = false;
        // Codes 101 to 111 select the same functions as 1 to 11 but skip hidden rows. For example,
        // 109 becomes a sum with ignoreHidden set. Code 100 reduces to 0 and reaches the default
        // #VALUE.
        if (function > 111 || function < 1)
            return ErrorValue3.Value;
        if (function >= 100)
            ignoreHidden = true;
        function %= 100;
        if (function > 11)
            return ErrorValue3.Value;

        values = new ArrayList();
        count = 0;
        for (i = 1; i < unit.Children().Count; i++)
        {
            rowFirst = 0;
            rowLast = 0;
            columnFirst = 0;
            columnLast = 0;
            book = null;
            arg = EvaluateArgument((SpreadsheetNode)unit.Children()[i], parameters);
            // A null argument contributes nothing, not even to a code 3 count.
            if (arg == null)
                continue;

            if (arg is CellAnchor)
            {
                range = (CellAnchor)arg;
                // The range's sheet is looked up by name. When it isn't found, book stays null and
                // the anchor is handled by the scalar checks below instead of being scanned.
                book = Context2.GetSheets().Find(range.SheetName);
                rowFirst = range.Range.FirstRow;
                columnFirst = range.Range.FirstColumn;
                rowLast = range.Range.LastRow;
                columnLast = range.Range.LastColumn;
            }

            if (book != null)
            {
                sheet = book.GetWorksheet();
                for (rowIndex = rowFirst; rowIndex <= rowLast; rowIndex++)
                {
                    row = sheet.GetRows().GetRow(rowIndex);
                    // Missing rows are skipped. Hidden rows are dropped only when ignoreHidden is
                    // set, and hidden columns are never checked.
                    if (row == null)
                        continue;
                    if (ignoreHidden && row.IsHidden())
                        continue;

                    for (columnIndex = columnFirst; columnIndex <= columnLast; columnIndex++)
                    {
                        cell = row.GetCell(columnIndex, true, false);
                        if (cell == null)
                            continue;
                        if (cell.HasFormula() && cell.GetFormula().StartsWith(""))
                            continue;

                        value = ResolveValue(cell);
                        if (value == null)
                            continue;
                        // The first error value found in any cell of the range becomes the result
                        // of the whole aggregate.
                        if (value is ErrorValue3)
                            return value;

                        // Code 2 counts only numbers and dates, while code 3 counts every non-null
                        // cell value.
                        if (function == 2)
                        {
                            if (value is double || value is DateTime)
                                count++;
                        }
                        else if (function == 3)
                            count++;
                        else if (value is double)
                            values.Add(value);
                        else if (value is DateTime)
                            values.Add(DateConverter.ToSerialNumber((DateTime)value, Context2.GetWorkbook().GetDateSystem()));
                    }
                }
                continue;
            }

            if (arg is ErrorValue3)
                return arg;

            // Direct arguments follow the same counting and collecting rules as range cells.
            if (function == 2)
            {
                if (arg is double || arg is DateTime)
                    count++;
                continue;
            }
            if (function == 3)
            {
                count++;
                continue;
            }
            if (arg is double)
            {
                values.Add(arg);
                continue;
            }
            if (arg is DateTime)
            {
                values.Add(DateConverter.ToSerialNumber((DateTime)arg, Context2.GetWorkbook().GetDateSystem()));
                continue;
            }

            if (arg is double[][])
            {
                grid = (double[][])arg;
                width = grid[0].Length;
                for (rowIndex = 0; rowIndex < grid.Length; rowIndex++)
                {
                    if (grid[rowIndex] == null)
                        continue;
                    for (columnIndex = 0; columnIndex < width; columnIndex++)
                        values.Add(grid[rowIndex][columnIndex]);
                }
            }

            // A jagged array argument is read row by row. Its errors propagate, and its
            // non-numeric, non-date elements are ignored.
            if (arg is Array)
            {
                rows = (Array)arg;
                for (rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    items = (Array)rows.GetValue(rowIndex);
                    for (columnIndex = 0; columnIndex < items.Length; columnIndex++)
                    {
                        element = items.GetValue(columnIndex);
                        if (element == null)
                            continue;
                        if (element is ErrorValue3)
                            return element;

                        if (element is double)
                            values.Add(element);
                        else if (element is DateTime)
                            values.Add(DateConverter.ToSerialNumber((DateTime)element, Context2.GetWorkbook().GetDateSystem()));
                    }
                }
            }
        }

        if (function == 2 || function == 3)
            return (double)count;

        // Every element in the list must be a boxed double for this typed copy to succeed.
        numbers = (double[])values.ToArray(typeof(double));
        switch (function)
        {
            case 1:
                return StatisticalDistributions.Mean(numbers);
            case 4:
                return StatisticalDistributions.Maximum(numbers);
            case 5:
                return StatisticalDistributions.Minimum(numbers);
            case 6:
                return StatisticalDistributions.Product(numbers);
            case 7:
                return StatisticalDistributions.SampleStandardDeviation(numbers);
            case 8:
                return StatisticalDistributions.PopulationStandardDeviation(numbers);
            case 9:
                return StatisticalDistributions.Sum(numbers);
            case 10:
                return StatisticalDistributions.SampleVariance(numbers);
            case 11:
                return StatisticalDistributions.PopulationVariance(numbers);
            default:
                return ErrorValue3.Value;
        }
    }

    /// <summary>
    /// Replaces old text with new text inside a string. With three arguments every occurrence is
    /// replaced. A fourth argument selects a single occurrence by its 1-based position.
    /// </summary>
    private object EvaluateText(SpreadsheetNode unit, EvaluationContext2 parameters)
    {
        object num, text, oldText, newText;
        string replaced, replacement, replacemented;
        int index, count, ind, found;

        text = EvaluateArgument((SpreadsheetNode)unit.Children()[0], parameters);
        text = ValueConverter.ToTextValue(text);
        if (text is ErrorValue3)
            return text;
        replaced = text.ToString();

        oldText = EvaluateArgument((SpreadsheetNode)unit.Children()[1], parameters);
        oldText = ValueConverter.ToTextValue(oldText);
        if (oldText is ErrorValue3)
            return oldText;
        replacement = oldText.ToString();

        newText = EvaluateArgument((SpreadsheetNode)unit.Children()[2], parameters);
        newText = ValueConverter.ToTextValue(newText);
        if (newText is ErrorValue3)
            return newText;
        replacemented = newText.ToString();

        if (unit.Children().Count == 3)
            return replaced.Replace(replacement, replacemented);

        num = EvaluateArgument((SpreadsheetNode)unit.Children()[3], parameters);
        // A boolean occurrence argument is rejected before numeric conversion, which would
        // otherwise accept it.
        if (num is bool)
            return ErrorValue3.Value;
        num = ValueConverter.ToNumberValue(num, Context2.GetWorkbook().GetDateSystem());
        if (num is ErrorValue3)
            return num;

        // The occurrence number is truncated, so 2.9 selects the second match. Anything below 1
        // gives #VALUE.
        index = (int)NumberConverter.ToDouble(num);
        if (index < 1)
            return ErrorValue3.Value;

        count = 0;
        ind = 0;
        // Each search starts right after the previous match, so matches never overlap. If fewer
        // matches exist than requested, the original text is returned unchanged.
        while (count < index)
        {
            found = replaced.IndexOf(replacement, ind);
            if (found == -1)
                return replaced;

            ind = found + replacement.Length;

            count++;
        }
        // When the loop ends, ind points just past the chosen match. For "a-b-c" with "-" replaced
        // by "+" at occurrence 2, the matches are found at 1 and then 3, leaving ind at 4. The
        // result is "a-b" + "+" + "c", which gives "a-b+c".
        return replaced.Substring(0, ind - replacement.Length) + replacemented + replaced.Substring(ind);
    }
}
