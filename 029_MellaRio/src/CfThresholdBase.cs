/*
 * Turns a threshold description into a concrete value for a cell, and supplies a comparer for
 * ordering such values. The static resolver first evaluates the threshold's own formula. Depending
 * on the threshold's kind, it then either evaluates a formula text built from the range's row and
 * column bounds or reuses bounds cached on the threshold. Subclasses supply the abstract instance
 * members.
 */
using System;
using System.Collections;

internal abstract class CfThresholdBase
{
    public abstract ShapeGroup __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds, double[] values, Alignment7 alignment);

    public abstract bool __n5feceb66ffc86f38d952786c();

    public static object __n5feceb66ffc86f38d952786c(Cell3 cell, CellData3 threshold, CellRange7 range, CellStyle5 evaluator)
    {
        object result = null;
        double max;
        double min;
        FormulaNode2 valueFormula;
        string text;

        // The threshold's formula is evaluated first. Its result is returned unchanged for kinds
        // not handled below, and serves as the input percentage for Percentile and Percent. Any
        // exception is discarded, leaving result null.
        try
        {
            valueFormula = cell.Workbook2().Workbook.rew().khs(cell, threshold.Data(), -1);
            result = evaluator.ahwz(valueFormula, cell);
        }
        catch (Exception) { }

        if (threshold.Kind() == ValueKind3.Percentile)
        {
            // The percentage is scaled to a fraction before formatting, so 90 becomes 0.9.
            text = "" + DateConverter.asia(range.StartRow, range.EndRow) + "" + DateConverter.asia(range.StartColumn, range.EndColumn) + "" + NumberFormatter3.ards(((double)result) / 100) + "";
            result = EvaluateFormula(cell, text, evaluator);
        }
        else if (threshold.Kind() == ValueKind3.Percent)
        {
            // LowerBound and UpperBound hold double.MinValue and double.MaxValue until first
            // computed. The computed value is written back to the threshold, so later calls on the
            // same threshold skip this evaluation.
            if (threshold.LowerBound == double.MinValue)
            {
                text = "" + DateConverter.asia(range.StartRow, range.EndRow) + "" + DateConverter.asia(range.StartColumn, range.EndColumn) + "";
                max = (double)EvaluateFormula(cell, text, evaluator);
                threshold.LowerBound = max;
            }
            else
            {
                max = threshold.LowerBound;
            }
            if (threshold.UpperBound == double.MaxValue)
            {
                text = "" + DateConverter.asia(range.StartRow, range.EndRow) + "" + DateConverter.asia(range.StartColumn, range.EndColumn) + "";
                min = (double)EvaluateFormula(cell, text, evaluator);
                threshold.UpperBound = min;
            }
            else
            {
                min = threshold.UpperBound;
            }
            // Interpolates between the two bounds. For example, with max 200, min 100 and a result
            // of 25, this gives (200 - 100) * 0.25 + 100 = 125.
            result = ((max - min) * (((double)result) / 100)) + min;
        }
        else if (threshold.Kind() == ValueKind3.HighestValue || threshold.Kind() == ValueKind3.AutomaticMaximum)
        {
            if (threshold.LowerBound == double.MinValue)
            {
                text = "" + DateConverter.asia(range.StartRow, range.EndRow) + "" + DateConverter.asia(range.StartColumn, range.EndColumn) + "";
                result = EvaluateFormula(cell, text, evaluator);
                threshold.LowerBound = (double)result;
            }
            else
            {
                result = threshold.LowerBound;
            }
        }
        else if (threshold.Kind() == ValueKind3.LowestValue || threshold.Kind() == ValueKind3.AutomaticMinimum)
        {
            if (threshold.UpperBound == double.MaxValue)
            {
                text = "" + DateConverter.asia(range.StartRow, range.EndRow) + "" + DateConverter.asia(range.StartColumn, range.EndColumn) + "";
                result = EvaluateFormula(cell, text, evaluator);
                threshold.UpperBound = (double)result;
            }
            else
            {
                result = threshold.UpperBound;
            }
        }
        return result;
    }

    private static object EvaluateFormula(Cell3 cell, string text, CellStyle5 evaluator)
    {
        // The text is parsed into tokens at the cell's own row and column, then built into a
        // formula node and evaluated against the same cell.
        byte[] tokens = cell.Workbook2().Workbook.rew().khs(text, cell.GetRow(), cell.GetColumn(), ParseOptions.None, ValueKind.Value, true, false);
        FormulaNode2 formula = cell.Workbook2().Workbook.rew().khs(cell, tokens, 0);
        return evaluator.ahwz(formula, cell);
    }
}

/// <summary>
/// Orders boxed values either as doubles or as strings. Every element must be a boxed double when
/// numeric, or a string otherwise, or the cast throws.
/// </summary>
internal class ThresholdComparer : IComparer
{
    private bool ascending;
    private bool numeric;

    internal ThresholdComparer(bool ascending, bool numeric)
    {
        this.ascending = ascending;
        this.numeric = numeric;
    }

    public int Compare(object x, object y)
    {
        if (numeric)
        {
            // Descending order is produced by swapping the operands rather than negating the
            // result.
            if (ascending)
            {
                double first = (double)x;
                return first.CompareTo((double)y);
            }
            double second = (double)y;
            return second.CompareTo((double)x);
        }
        else
        {
            // string.CompareTo uses the current culture's comparison rules.
            if (ascending) { return ((string)x).CompareTo((string)y); }
            return ((string)y).CompareTo((string)x);
        }
    }
}
