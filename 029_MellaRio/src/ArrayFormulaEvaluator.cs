/// <summary>
/// Computes conditional aggregates over cells: a sum, an average or a count of the values whose
/// positions satisfy every criterion. Sources and criteria ranges may be range references, jagged
/// object arrays or scalars, and GetArrayShape gives each of them a row-by-column size that the
/// shape helpers use to pick the grid to walk. AggregateArguments and EvaluateArrayFormula walk
/// that grid, call EvaluateArguments at each position to test the criteria, then read the source
/// through ResolveCellValue and convert it to a number. The mode argument picks the result: 1
/// averages, 2 counts matches, and any other value sums.
/// </summary>
class ArrayFormulaEvaluator
{
    /// <summary>
    /// Reads the element at a zero-based row and column offset. In a jagged array a null row gives
    /// null, and an EvaluationContext2 element is evaluated through htv and written back, so later
    /// reads of that position reuse the result. A range reference adds the offsets to its first row
    /// and column: afra 4 with row 2 reads sheet row 6, and an empty cell gives null. Any other
    /// source is a scalar returned for every position.
    /// </summary>
    internal static object ResolveCellValue(Evaluator3 evaluator, Workbook2 workbook, EvaluationContext2 context, object source, int row, int column)
    {
        if (source is object[][])
        {
            object[][] rows = (object[][])source;
            object value = null;
            if (rows[row] != null)
            {
                value = rows[row][column];
            }
            if (value is EvaluationContext2)
            {
                value = evaluator.htv((EvaluationContext2)value);
                rows[row][column] = value;
            }
            return value;
        }
        else if (source is RangeReference)
        {
            RangeReference range = (RangeReference)source;
            int sheetRow = range.apmd.afra + row;
            int sheetColumn = range.apmd.afrc + column;
            Worksheet2 sheet = workbook.few(range.apmb).ardu();
            EvaluationContext2 cell = sheet.xkk(sheetRow, sheetColumn);
            if (cell != null)
            {
                return evaluator.htv(cell);
            }
            return null;
        }
        return source;
    }
    
    /// <summary>
    /// Pairs ranges[i] with criteriaValues[i] and criteriaTexts[i]. The first false result returns
    /// false and the first ErrorValue3 is returned as is; results of other types are ignored, and
    /// an empty ranges array yields true.
    /// </summary>
    internal static object EvaluateArguments(Evaluator3 evaluator, Workbook2 workbook, EvaluationContext2 context, int row, int column, object[] ranges, string[] criteriaTexts, object[] criteriaValues)
    {
        object result;
        for (int i = 0; i < ranges.Length; i++)
        {
            object value = ResolveCellValue(evaluator, workbook, context, ranges[i], row, column);
            result = ReferenceResolver.qgb(value, criteriaValues[i], criteriaTexts[i], workbook.fev().ahgo().abzi());
            if (result is bool)
            {
                if (!(bool)result)
                {
                    return false;
                }
            }
            else if (result is ErrorValue3)
            {
                return result;
            }
        }
        return true;
    }
    
    internal static int[] GetArrayShape(object source)
    {
        // Scalars, and anything that is neither a range nor a jagged array, count as one row by
        // one column.
        int[] shape = new int[] { 1, 1 };
        if (source is RangeReference)
        {
            RangeReference range = (RangeReference)source;
            shape[0] = range.apmd.afrb - range.apmd.afra + 1;
            shape[1] = range.apmd.afrd - range.apmd.afrc + 1;
        }
        else if (source is object[][])
        {
            object[][] rows = (object[][])source;
            shape[0] = rows.Length;
            // The column count comes from the first row only.
            shape[1] = rows[0].Length;
        }
        return shape;
    }
    
    /// <summary>
    /// Returns the source shape only when every argument has the same rows and columns; otherwise
    /// null, which AggregateArguments turns into a value error.
    /// </summary>
    internal static int[] MatchArrayShapes(object source, object[] arguments)
    {
        int[] shape = GetArrayShape(source);
        for (int i = 0; i < arguments.Length; i++)
        {
            int[] argumentShape = GetArrayShape(arguments[i]);
            if (shape[0] != argumentShape[0])
            {
                return null;
            }
            if (shape[1] != argumentShape[1])
            {
                return null;
            }
        }
        return shape;
    }
    
    /// <summary>
    /// Rows and columns shrink independently: a 3x2 source with a 2x4 argument gives 2x2, which
    /// lies within every operand's shape.
    /// </summary>
    internal static int[] GetSmallestShape(object source, object[] arguments)
    {
        int[] shape = GetArrayShape(source);
        for (int i = 0; i < arguments.Length; i++)
        {
            int[] argumentShape = GetArrayShape(arguments[i]);
            if (shape[0] > argumentShape[0])
            {
                shape[0] = argumentShape[0];
            }
            if (shape[1] > argumentShape[1])
            {
                shape[1] = argumentShape[1];
            }
        }
        return shape;
    }
    
    /// <summary>
    /// Only a single-cell range is grown. The target is the smallest argument shape: arguments of
    /// 4x2 and 3x5 give 3x2, so a cell whose last row and column are 5 and 3 ends at 7 and 4. With
    /// no arguments it stays unchanged.
    /// </summary>
    internal static RangeReference ResizeRange(RangeReference range, object[] arguments)
    {
        int[] shape = GetArrayShape(range);
        if (shape[0] != 1 || shape[1] != 1)
        {
            return range;
        }
        for (int i = 0; i < arguments.Length; i++)
        {
            int[] argumentShape = GetArrayShape(arguments[i]);
            if (i == 0)
            {
                // The first argument's shape replaces the 1x1 start, and later arguments can only
                // shrink it.
                shape = argumentShape;
            }
            else
            {
                if (shape[0] > argumentShape[0])
                {
                    shape[0] = argumentShape[0];
                }
                if (shape[1] > argumentShape[1])
                {
                    shape[1] = argumentShape[1];
                }
            }
        }
        if (shape[0] != 1 || shape[1] != 1)
        {
            // The last row and column are moved, so the range is changed in place.
            range.apmd.afrb = range.apmd.afrb + shape[0] - 1;
            range.apmd.afrd = range.apmd.afrd + shape[1] - 1;
        }
        return range;
    }
    
    internal static object AggregateArguments(Evaluator3 evaluator, Workbook2 workbook, EvaluationContext2 context, object source, object[] ranges, string[] criteriaTexts, object[] criteriaValues, int mode, bool requireSameShape)
    {
        if (source is RangeReference)
        {
            RangeReference sourceRange = (RangeReference)source;
            // ResizeRange edits the reference in place, so the last row and column are saved here
            // and restored in the finally block, even if evaluation throws.
            int lastRow = sourceRange.apmd.afrb;
            int lastColumn = sourceRange.apmd.afrd;
            try
            {
                sourceRange = ResizeRange(sourceRange, ranges);
                source = evaluator.htv(sourceRange, true, true, true, false).arta;
            }
            finally
            {
                sourceRange.apmd.afrb = lastRow;
                sourceRange.apmd.afrd = lastColumn;
            }
        }
        for (int i = 0; i < ranges.Length; i++)
        {
            if (ranges[i] is RangeReference)
            {
                RangeReference range = (RangeReference)ranges[i];
                // Each reference in the caller's ranges array is overwritten with its evaluated
                // arta value, so later offset reads index that value.
                ranges[i] = evaluator.htv(range, true, true, true, false).arta;
            }
        }

        int count = 0;
        double sum = 0;
        int[] shape = null;
        if (!requireSameShape)
        {
            shape = GetSmallestShape(source, ranges);
        }
        else
        {
            shape = MatchArrayShapes(source, ranges);
            if (shape == null)
            {
                return ErrorValue3.Value;
            }
        }

        for (int row = 0; row < shape[0]; row++)
        {
            for (int column = 0; column < shape[1]; column++)
            {
                object matched = EvaluateArguments(evaluator, workbook, context, row, column, ranges, criteriaTexts, criteriaValues);
                // A position is skipped unless every criterion returns true; an error from the
                // criteria is not propagated here.
                if (!(matched is bool) || !(bool)matched)
                {
                    continue;
                }
                // Counting needs no source value, so mode 2 never reads the source.
                if (mode == 2)
                {
                    count++;
                    continue;
                }
                object value = ResolveCellValue(evaluator, workbook, context, source, row, column);
                if (value is ErrorValue3)
                {
                    return value;
                }
                if (value == null)
                {
                    continue;
                }
                // Only values that convert to double are counted and summed, so an average divides
                // by the numeric matches only.
                value = ValueConverter.lhl(value, workbook.fev().ahgo().abzi());
                if (value is double)
                {
                    count++;
                    sum += (double)value;
                }
            }
        }

        if (mode == 1)
        {
            if (count != 0)
            {
                return sum / count;
            }
            // With no numeric matches, average mode gives a division-by-zero error rather than
            // dividing zero by zero.
            return ErrorValue3.DivisionByZero;
        }
        if (mode == 2)
        {
            return (double)count;
        }
        return sum;
    }
    
    internal static object EvaluateArrayFormula(Evaluator3 evaluator, Workbook2 workbook, EvaluationContext2 context, object source, object[] ranges, string[][] criteriaTexts, object[][] criteriaValues, int mode)
    {
        // The smallest common shape is used here, with no equal-shape check.
        int[] shape = GetSmallestShape(source, ranges);
        object[][] results = new object[criteriaTexts.Length][];
        for (int i = 0; i < criteriaTexts.Length; i++)
        {
            results[i] = new object[criteriaTexts[i].Length];
            for (int j = 0; j < criteriaTexts[i].Length; j++)
            {
                int count = 0;
                double sum = 0;
                // The criterion at [i][j] is applied to every range, so all ranges are tested
                // against the same criterion for this output cell.
                string[] texts = new string[ranges.Length];
                object[] values = new object[ranges.Length];
                for (int k = 0; k < ranges.Length; k++)
                {
                    texts[k] = criteriaTexts[i][j];
                    values[k] = criteriaValues[i][j];
                }
                for (int row = 0; row < shape[0]; row++)
                {
                    for (int column = 0; column < shape[1]; column++)
                    {
                        object matched = EvaluateArguments(evaluator, workbook, context, row, column, ranges, texts, values);
                        if (!(matched is bool) || !(bool)matched)
                        {
                            continue;
                        }
                        if (mode == 2)
                        {
                            count++;
                            continue;
                        }
                        object value = ResolveCellValue(evaluator, workbook, context, source, row, column);
                        if (value is ErrorValue3)
                        {
                            // An error in a source cell aborts the whole call and is returned
                            // instead of the result grid.
                            return value;
                        }
                        value = ValueConverter.lhl(value, workbook.fev().ahgo().abzi());
                        if (value is double)
                        {
                            count++;
                            sum += (double)value;
                        }
                    }
                }
                if (mode == 1)
                {
                    if (count != 0)
                    {
                        results[i][j] = sum / count;
                    }
                    else
                    {
                        results[i][j] = ErrorValue3.DivisionByZero;
                    }
                }
                else if (mode == 2)
                {
                    results[i][j] = (double)count;
                }
                else
                {
                    results[i][j] = sum;
                }
            }
        }
        return results;
    }
}
