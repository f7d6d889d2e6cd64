/*
 * An intersection operator token whose Combine returns the overlap of two ranges. The overlap runs
 * from the larger first row and column to the smaller last row and column, and an empty overlap
 * yields the Name error.
 */
using System;
using System.Text;

internal class IntersectionOperator : ReducibleNode
{
    public override byte TokenCode()
    {
        return 15;
    }

    public override void AppendOperator(System.Text.StringBuilder sb, FormulaEvaluationCell referenceSheet)
    {
        const string Flag = "W:W";
        sb.Append(Flag);
    }

    public override int Precedence()
    {
        return 5;
    }

    protected override IRangeFormatter Combine(CellRange3 first, CellRange3 last, CellAddress thisSheet, FormulaEvaluationCell refSheet)
    {
        // Any other sheet case gives the Ref error.
        if (thisSheet == null || thisSheet.RowIndex == thisSheet.SheetIndex)
        {
            int firstRow = Math.Max(first.FirstRow(), last.FirstRow());
            int lastRow = Math.Min(first.LastRow(), last.LastRow());
            // For example, rows 2–5 and rows 7–9 give firstRow 7 and lastRow 5, so there is no
            // overlap.
            if (firstRow > lastRow)
                return ErrorToken.NameError;

            int firstCol = Math.Max(first.FirstColumn(), last.FirstColumn());
            int lastCol = Math.Min(first.LastColumn(), last.LastColumn());
            if (firstCol > lastCol)
                return ErrorToken.NameError;

            // The result is built on thisSheet, which may be null here.
            return new AreaReferenceToken(new CellRange3(thisSheet, firstRow, firstCol, lastRow, lastCol));
        }
        return ErrorToken.RefError;
    }
}
