/*
 * Computes criteria-filtered aggregates over ranges. A position in the value range is used when
 * the value at the same offset in every criteria range passes its criterion. Matching values are
 * averaged in mode 1, counted in mode 2, and summed in any other mode. EvaluateCell reads one
 * offset from a worksheet anchor or a two-level object array, and EvaluateArguments tests one
 * offset against all criteria. The dimension helpers fix how many rows and columns are scanned.
 * AggregateArguments returns one result for one set of criteria, while EvaluateArrayFormula
 * returns a grid with one result for each supplied criterion.
 */
using System;

internal class FormulaEvaluator6
{
    /// <summary>
    /// Reads the value at (rowOffset, columnOffset) from the top-left of source. A CellAnchor is
    /// read from its worksheet and an object[][] is indexed directly. Any other source is returned
    /// unchanged, so a scalar acts as the same value at every offset.
    /// </summary>
    internal static Object EvaluateCell(FormulaEvaluator7 evaluator, WorkbookContext context, Cell cell, Object source, int rowOffset, int columnOffset)
    {
        CellAnchor anchor = default(CellAnchor);
        int row = 0;
        int column = 0;
        Allocator cells = null;
        Cell target = null;
        object[][] rows = null;
        object value = null;

        if (source is CellAnchor)
        {
            anchor = (CellAnchor)source;
            // The offsets are added to the anchor's first row and column; for example, first row 4
            // with rowOffset 2 reads row 6.
            row = anchor.Range.FirstRow + rowOffset;
            column = anchor.Range.FirstColumn + columnOffset;
            cells = context.GetWorksheet(anchor.SheetIndex).GetCells();
            target = cells.GetCellOrCreate(row, column);
            if (target != null)
            {
                return evaluator.GetCellValue(target);
            }
            return null;
        }
        else if (source is object[][])
        {
            rows = (object[][])source;
            value = null;
            // A null row yields null instead of throwing.
            if (rows[rowOffset] != null)
            {
                value = rows[rowOffset][columnOffset];
                if (value is Cell)
                {
                    value = evaluator.GetCellValue((Cell)value);
                    // Stores the evaluated value in place of the Cell, so later reads at the same
                    // offset skip evaluation.
                    rows[rowOffset][columnOffset] = value;
                }
            }
            return value;
        }
        else
        {
            return source;
        }
    }

    /// <summary>
    /// Tests offset (row, column) of each criteria range against the criterion at the same index in
    /// criteriaTexts and criteriaValues, so those arrays need at least criteriaRanges.Length items.
    /// Returns the first error, or false at the first failing criterion, and otherwise true, which
    /// includes the case of no criteria.
    /// </summary>
    internal static Object EvaluateArguments(FormulaEvaluator7 evaluator, WorkbookContext context, Cell cell, int row, int column, Object[] criteriaRanges, String[] criteriaTexts, Object[] criteriaValues)
    {
        for (int index = 0; index < criteriaRanges.Length; index++)
        {
            Object value = EvaluateCell(evaluator, context, cell, criteriaRanges[index], row, column);
            Object result = CriteriaEvaluator.EvaluateCriteria(value, criteriaValues[index], criteriaTexts[index], context.GetWorkbook().GetSettings().IsDate1904());

            if (result is ErrorValue2)
            {
                return result;
            }
            else if (result is bool)
            {
                // A result that is neither an error nor a bool falls through and counts as a pass.
                if ((bool)result)
                {
                    continue;
                }
                else
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns {rows, columns}. Anything that is not an anchor or an object[][] counts as 1x1, and
    /// for an object[][] the column count comes from the first row only.
    /// </summary>
    internal static int[] GetDimensions(Object range)
    {
        CellAnchor anchor = default(CellAnchor);
        int[] size = new int[]{1,1};

        if (range is CellAnchor)
        {
            anchor = (CellAnchor)range;
            size[0] = anchor.Range.LastRow - anchor.Range.FirstRow + 1;
            size[1] = anchor.Range.LastColumn - anchor.Range.FirstColumn + 1;
        }
        else if (range is object[][])
        {
            object[][] rows = (object[][])range;
            size[0] = rows.Length;
            size[1] = rows[0].Length;
        }
        return size;
    }

    /// <summary>
    /// Returns the value range's size when every criteria range has exactly that size, and null
    /// otherwise.
    /// </summary>
    internal static int[] CheckDimensionsMatch(Object valueRange, Object[] criteriaRanges)
    {
        int[] size = GetDimensions(valueRange);
        for (int index = 0; index < criteriaRanges.Length; index++)
        {
            int[] other = GetDimensions(criteriaRanges[index]);
            if (size[0] == other[0] && size[1] == other[1])
            {
                continue;
            }
            return null;
        }
        return size;
    }

    /// <summary>
    /// Takes the smallest row count and the smallest column count independently; for example, a 3x2
    /// value range with a 2x4 criteria range gives 2x2.
    /// </summary>
    internal static int[] GetMinimumDimensions(Object valueRange, Object[] criteriaRanges)
    {
        int[] size = GetDimensions(valueRange);
        for (int index = 0; index < criteriaRanges.Length; index++)
        {
            int[] other = GetDimensions(criteriaRanges[index]);
            if (size[0] > other[0])
            {
                size[0] = other[0];
            }
            if (size[1] > other[1])
            {
                size[1] = other[1];
            }
        }
        return size;
    }

    /// <summary>
    /// Only a single-cell value range is resized, and larger anchors come back unchanged. The
    /// target size starts from the first criteria range rather than from the 1x1 value range, so
    /// the range can grow. With no criteria the size stays 1x1 and the anchor is returned
    /// unchanged.
    /// </summary>
    internal static CellAnchor TrimRangeToArray(CellAnchor anchor, Object[] criteriaRanges)
    {
        int[] size = GetDimensions(anchor);
        if (size[0] != 1 || size[1] != 1)
        {
            return anchor;
        }
        for (int index = 0; index < criteriaRanges.Length; index++)
        {
            int[] other = GetDimensions(criteriaRanges[index]);
            if (index == 0)
            {
                // This shares the array returned by GetDimensions, so the shrinking below writes
                // into it.
                size = other;
                continue;
            }
            if (size[0] <= other[0])
            {
                ;
            }
            else
            {
                size[0] = other[0];
            }
            if (size[1] <= other[1])
            {
                ;
            }
            else
            {
                size[1] = other[1];
            }
        }
        if (size[0] != 1 || size[1] != 1)
        {
            // Grows the last row and column by the smallest criteria size minus one; e.g. a
            // single-cell value range with a 5x3 smallest criteria size gets LastRow + 4 and
            // LastColumn + 2.
            anchor.Range.LastRow = anchor.Range.LastRow + size[0] - 1;
            anchor.Range.LastColumn = anchor.Range.LastColumn + size[1] - 1;
        }
        return anchor;
    }

    /// <summary>
    /// Scans every offset that passes all criteria, reading values from valueRange unless mode is
    /// 2. With exactSize, differing range sizes give 0; without it, the scan covers the overlap of
    /// all ranges.
    /// </summary>
    internal static Object AggregateArguments(FormulaEvaluator7 evaluator, WorkbookContext context, Cell cell, Object valueRange, Object[] criteriaRanges, String[] criteriaTexts, Object[] criteriaValues, int mode, bool exactSize)
    {
        int index = 0;
        Object argument = null;
        int count = 0;
        double total = 0d;
        Object matched = null;
        Object value = null;
        int[] size = null;
        int row = 0;
        int column = 0;
        CellAnchor anchor = default(CellAnchor);
        CellAnchor valueAnchor = default(CellAnchor);

        if (valueRange is CellAnchor)
        {
            valueAnchor = (CellAnchor)valueRange;
            // The resize happens before resolving, so a single-cell value range is stretched to
            // cover the criteria area.
            valueAnchor = TrimRangeToArray(valueAnchor, criteriaRanges);
            valueRange = evaluator.FindCell(valueAnchor, true, true, true, false).Tag;
        }
        for (index = 0; index < criteriaRanges.Length; index++)
        {
            argument = criteriaRanges[index];
            if (argument is CellAnchor)
            {
                anchor = (CellAnchor)argument;
                // This overwrites the caller's array entry, so afterwards the caller's criteria
                // array holds the resolved Tag objects instead of anchors.
                criteriaRanges[index] = evaluator.FindCell(anchor, true, true, true, false).Tag;
            }
        }

        count = 0;
        total = 0d;
        matched = null;
        value = null;
        size = null;
        if (exactSize)
        {
            size = CheckDimensionsMatch(valueRange, criteriaRanges);
        }
        else
        {
            size = GetMinimumDimensions(valueRange, criteriaRanges);
        }
        // A size mismatch under exactSize gives 0 in every mode rather than an error.
        if (size == null)
        {
            return 0;
        }
        for (row = 0; row < size[0]; row++)
        {
            for (column = 0; column < size[1]; column++)
            {
                matched = EvaluateArguments(evaluator, context, cell, row, column, criteriaRanges, criteriaTexts, criteriaValues);
                if (!(matched is bool) || !(bool)matched)
                {
                    continue;
                }
                // Counting needs no value, so the value range is not read and matches with
                // non-numeric values are still counted.
                if (mode == 2)
                {
                    count++;
                    continue;
                }
                value = EvaluateCell(evaluator, context, cell, valueRange, row, column);
                if (value == null)
                {
                    continue;
                }
                if (value is ErrorValue2)
                {
                    // The first error found in a matching value aborts the whole aggregate.
                    return value;
                }
                // Values that do not convert to a double are skipped and are left out of the
                // average's denominator.
                value = FormulaHelper.ParseNumericText(value, context.GetWorkbook().GetSettings().IsDate1904());
                if (!(value is double))
                {
                    continue;
                }
                count++;
                total += (double)value;
            }
        }
        // For example, matches holding 2, 4 and non-numeric text give total 6 and count 2, so mode
        // 1 returns 3. Mode 2 returns 3 because it counts all three matches, and other modes
        // return 6.
        if (mode == 1)
        {
            if (count != 0)
            {
                return (total / count);
            }
            return ErrorValue2.DivisionByZero;
        }
        if (mode == 2)
        {
            return (double)count;
        }
        return total;
    }

    /// <summary>
    /// Returns a grid shaped like criteriaTexts, where each slot aggregates with that single
    /// criterion applied to every criteria range. The scan always uses the minimum dimensions, and
    /// anchors are passed straight to EvaluateCell without going through FindCell.
    /// </summary>
    internal static Object EvaluateArrayFormula(FormulaEvaluator7 evaluator, WorkbookContext context, Cell cell, Object valueRange, Object[] criteriaRanges, String[][] criteriaTexts, Object[][] criteriaValues, int mode)
    {
        int[] size = GetMinimumDimensions(valueRange, criteriaRanges);
        Object[][] results = new Object[criteriaTexts.Length][];
        for (int outer = 0; outer < criteriaTexts.Length; outer++)
        {
            results[outer] = new Object[criteriaTexts[outer].Length];
            for (int inner = 0; inner < criteriaTexts[outer].Length; inner++)
            {
                int count = 0;
                double total = 0d;
                Object matched = null;
                Object value = null;
                // Each criterion is applied alone, to every criteria range.
                String[] texts = new String[criteriaRanges.Length];
                Object[] values = new Object[criteriaRanges.Length];
                for (int k = 0; k < criteriaRanges.Length; k++)
                {
                    texts[k] = criteriaTexts[outer][inner];
                    values[k] = criteriaValues[outer][inner];
                }
                // Every grid slot rescans the whole overlap area, so the work grows with the
                // number of criteria times the area.
                for (int row = 0; row < size[0]; row++)
                {
                    for (int column = 0; column < size[1]; column++)
                    {
                        matched = EvaluateArguments(evaluator, context, cell, row, column, criteriaRanges, texts, values);
                        if (!(matched is bool) || !(bool)matched)
                        {
                            continue;
                        }
                        if (mode == 2)
                        {
                            count++;
                            if (value != null)
                            {
                                total += (double)value;
                            }
                            continue;
                        }
                        value = EvaluateCell(evaluator, context, cell, valueRange, row, column);
                        if (value is ErrorValue2)
                        {
                            // An error in any matching value returns that error instead of the
                            // whole grid.
                            return value;
                        }
                        value = FormulaHelper.ParseNumericText(value, context.GetWorkbook().GetSettings().IsDate1904());
                        if (!(value is double))
                        {
                            continue;
                        }
                        count++;
                        total += (double)value;
                    }
                }
                // Each slot follows the AggregateArguments rules: mode 1 gives the average or
                // DivisionByZero, mode 2 gives the count, and other modes give the sum.
                if (mode == 1)
                {
                    if (count != 0)
                    {
                        results[outer][inner] = (total / count);
                    }
                    else
                    {
                        results[outer][inner] = ErrorValue2.DivisionByZero;
                    }
                    continue;
                }
                if (mode == 2)
                {
                    results[outer][inner] = (double)count;
                    continue;
                }
                results[outer][inner] = total;
            }
        }

        return results;
    }
}
