internal partial class ArrayEvaluator
{
    /// <summary>
    /// Tests every criterion against the element at (row, column) of its paired range and combines
    /// them as a logical AND. Ranges, operators and criteria are matched by index, so operators and
    /// criteria must be at least as long as ranges. The first error from ValueComparer.argh is
    /// returned at once, and the first false stops the checks. Any other non-bool result is
    /// neither, so checking simply continues.
    /// </summary>
    internal static object EvaluateArguments(FormulaEvaluator evaluator, Workbook2 workbook, Cell3 cell, int row, int column, object[] ranges, string[] operators, object[] criteria)
    {
        for (int index = 0; index < ranges.Length; index++)
        {
            object value = GetValueAt(evaluator, workbook, cell, ranges[index], row, column);
            object result = ValueComparer.argh(value, criteria[index], operators[index], workbook.rdq().acyd().xga());
            if (result is ErrorValue2)
            {
                return result;
            }
            if (result is bool && !(bool)result)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Returns {rows, columns}. Anything that is neither a jagged array nor a CellRange5, such as a
    /// scalar, counts as 1 by 1. For a jagged array, only the first row sets the column count.
    /// </summary>
    internal static int[] GetDimensions(object value)
    {
        int[] dimensions = new int[]
        {
            1,
            1
        };
        if (value is object[][])
        {
            object[][] rows = (object[][])value;
            dimensions[0] = rows.Length;
            dimensions[1] = rows[0].Length;
        }
        else
        {
            if (value is CellRange5)
            {
                CellRange5 range = (CellRange5)value;
                // Bounds are inclusive, so rows 2 through 4 give 4 - 2 + 1 = 3 rows.
                dimensions[0] = range.ayfq.abnw - range.ayfq.abnv + 1;
                dimensions[1] = range.ayfq.abny - range.ayfq.abnx + 1;
            }
        }
        return dimensions;
    }
    /// <summary>
    /// Every operand must match the size of first exactly. A mismatch in either direction yields
    /// null, which EvaluateOperand turns into a result of 0.
    /// </summary>
    internal static int[] ResolveArrayDimensions(object first, object[] others)
    {
        int[] dimensions = ArrayEvaluator.GetDimensions(first);
        for (int index = 0; index < others.Length; index++)
        {
            int[] other = ArrayEvaluator.GetDimensions(others[index]);
            if (dimensions[0] != other[0])
            {
                return null;
            }
            if (dimensions[1] != other[1])
            {
                return null;
            }
        }
        return dimensions;
    }
    /// <summary>
    /// Takes the smallest row count and the smallest column count separately, so the two may come
    /// from different operands. For example, a 3 by 2 source with a 5 by 1 range gives 3 by 1.
    /// Loops sized this way stay within every operand.
    /// </summary>
    internal static int[] ExpandDimensions(object first, object[] others)
    {
        int[] dimensions = ArrayEvaluator.GetDimensions(first);
        for (int index = 0; index < others.Length; index++)
        {
            int[] other = ArrayEvaluator.GetDimensions(others[index]);
            if (dimensions[0] > other[0])
            {
                dimensions[0] = other[0];
            }
            if (dimensions[1] > other[1])
            {
                dimensions[1] = other[1];
            }
        }
        return dimensions;
    }
    /// <summary>
    /// A single-cell source is stretched to match the criteria ranges, so the function behaves as
    /// if the source were the same size. The bottom row and right column bounds are moved.
    /// </summary>
    internal static CellRange5 BroadcastRange(CellRange5 range, object[] others)
    {
        int[] dimensions = ArrayEvaluator.GetDimensions(range);
        if (dimensions[0] != 1 || dimensions[1] != 1)
        {
            return range;
        }
        for (int index = 0; index < others.Length; index++)
        {
            int[] other = ArrayEvaluator.GetDimensions(others[index]);
            // The first criteria range sets the target size outright, replacing the source's 1 by
            // 1; later ranges can only shrink it.
            if (index == 0)
            {
                dimensions = other;
                continue;
            }
            if (dimensions[0] > other[0])
            {
                dimensions[0] = other[0];
            }
            if (dimensions[1] > other[1])
            {
                dimensions[1] = other[1];
            }
        }
        // With no criteria ranges, or only single-cell ones, the source is returned as it came in.
        if (dimensions[0] == 1 && dimensions[1] == 1)
        {
            return range;
        }
        range.ayfq.abnw = range.ayfq.abnw + dimensions[0] - 1;
        range.ayfq.abny = range.ayfq.abny + dimensions[1] - 1;
        return range;
    }
    /// <summary>
    /// Mode 1 averages, mode 2 counts, and any other mode sums the source cells whose position
    /// meets every criterion. CellRange5 arguments are first turned into values by evaluator.uwo.
    /// The converted ranges are written back into the caller's ranges array, so after the call that
    /// array no longer holds CellRange5 objects.
    /// </summary>
    internal static object EvaluateOperand(FormulaEvaluator evaluator, Workbook2 workbook, Cell3 cell, object source, object[] ranges, string[] operators, object[] criteria, int mode, bool requireSameSize)
    {
        if (source is CellRange5)
        {
            CellRange5 sourceRange = (CellRange5)source;
            // Broadcasting has to happen here, while the source is still a CellRange5 whose bounds
            // can be moved.
            sourceRange = BroadcastRange(sourceRange, ranges);
            source = evaluator.uwo(sourceRange, true, true, true, false).ynx;
        }
        for (int index = 0; index < ranges.Length; index++)
        {
            object range = ranges[index];
            if (range is CellRange5)
            {
                CellRange5 cellRange = (CellRange5)range;
                ranges[index] = evaluator.uwo(cellRange, true, true, true, false).ynx;
            }
        }
        int count = 0;
        double total = 0.0;
        object matched = null;
        object value = null;
        int[] dimensions = null;
        // In strict mode, a size mismatch returns 0 rather than an error. Otherwise the loops
        // cover only the overlap of all operands.
        if (requireSameSize)
        {
            dimensions = ResolveArrayDimensions(source, ranges);
            if (dimensions == null)
            {
                return 0;
            }
        }
        else
        {
            dimensions = ExpandDimensions(source, ranges);
        }
        for (int row = 0; row < dimensions[0]; row++)
        {
            for (int column = 0; column < dimensions[1]; column++)
            {
                matched = ArrayEvaluator.EvaluateArguments(evaluator, workbook, cell, row, column, ranges, operators, criteria);
                // An error from the criteria is skipped here like a failed match, not returned.
                if (!(matched is bool) || !(bool)matched)
                {
                    continue;
                }
                // Counting never reads the source, so source errors cannot surface in this mode.
                if (mode == 2)
                {
                    count++;
                    continue;
                }
                value = GetValueAt(evaluator, workbook, cell, source, row, column);
                if (value == null)
                {
                    continue;
                }
                // An error in a matching source cell ends the whole evaluation; errors in
                // non-matching cells are never read.
                if (value is ErrorValue2)
                {
                    return value;
                }
                value = CellValueHelpers.FormatCellText(value, workbook.rdq().acyd().xga());
                // Only values that are doubles after FormatCellText are counted and summed, so
                // other values do not lower an average. For example, matching 4, 6 and some text
                // average to 10 / 2 = 5.
                if (value is double)
                {
                    count++;
                    total += (double)value;
                }
            }
        }
        switch (mode)
        {
            case 1:
                if (count != 0)
                {
                    return (double)(total / count);
                }
                return ErrorValue2.DivideByZero;
            case 2:
                return (double)count;
            default:
                return total;
        }
    }
    /// <summary>
    /// Computes one aggregate per entry of a jagged grid of operators and criteria and returns a
    /// jagged array of the same shape. Each entry's single operator and criterion are applied to
    /// every range. Unlike EvaluateOperand, ranges reach GetValueAt unconverted, and the size is
    /// always the overlap of all operands.
    /// </summary>
    internal static object FillResultArray(FormulaEvaluator evaluator, Workbook2 workbook, Cell3 cell, object source, object[] ranges, string[][] operators, object[][] criteria, int mode)
    {
        int[] dimensions = ArrayEvaluator.ExpandDimensions(source, ranges);
        object[][] results = new object[operators.Length][];
        for (int i = 0; i < operators.Length; i++)
        {
            results[i] = new object[operators[i].Length];
            for (int j = 0; j < operators[i].Length; j++)
            {
                int count = 0;
                double total = 0.0;
                object matched = null;
                object value = null;
                string[] cellOperators = new string[ranges.Length];
                object[] cellCriteria = new object[ranges.Length];
                // The same operator and criterion are copied into every slot so that
                // EvaluateArguments pairs them with each range.
                for (int k = 0; k < ranges.Length; k++)
                {
                    cellOperators[k] = operators[i][j];
                    cellCriteria[k] = criteria[i][j];
                }
                for (int row = 0; row < dimensions[0]; row++)
                {
                    for (int column = 0; column < dimensions[1]; column++)
                    {
                        matched = ArrayEvaluator.EvaluateArguments(evaluator, workbook, cell, row, column, ranges, cellOperators, cellCriteria);
                        if (!(matched is bool) || !(bool)matched)
                        {
                            continue;
                        }
                        // In mode 2, value stays null, so count rises but nothing is added to
                        // total.
                        if (mode != 2)
                        {
                            value = GetValueAt(evaluator, workbook, cell, source, row, column);
                            if (value is ErrorValue2)
                            {
                                // One error in a matching source cell replaces the whole result
                                // grid with that error.
                                return value;
                            }
                            value = CellValueHelpers.FormatCellText(value, workbook.rdq().acyd().xga());
                            if (!(value is double))
                            {
                                continue;
                            }
                        }
                        count++;
                        if (value != null)
                        {
                            total += (double)value;
                        }
                    }
                }
                // Each entry is computed on its own; a grid of one row with two entries yields a 1
                // by 2 result.
                switch (mode)
                {
                    case 1:
                        if (count != 0)
                        {
                            results[i][j] = (double)(total / count);
                        }
                        else
                        {
                            results[i][j] = ErrorValue2.DivideByZero;
                        }
                        break;
                    case 2:
                        results[i][j] = (double)count;
                        break;
                    default:
                        results[i][j] = total;
                        break;
                }
            }
        }
        return results;
    }
}
