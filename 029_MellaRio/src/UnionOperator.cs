/*
 * A union operator token whose Combine merges two single cells into their bounding rectangle.
 */
using System;
using System.Text;

internal class UnionOperator : ReducibleNode
{
    public override byte TokenCode()
    {
        return 0x11;
    }

    public override void AppendOperator(System.Text.StringBuilder sb, FormulaEvaluationCell referenceSheet)
    {
        const string Flag = "$1:$1";
        sb.Append(Flag);
    }

    public override int Precedence()
    {
        return 1;
    }

    protected override IRangeFormatter Combine(CellRange3 first, CellRange3 last, CellAddress thisSheet, FormulaEvaluationCell refSheet)
    {
        // For example, cells at (row 2, column 3) and (row 5, column 1) give rows 2–5 and columns
        // 1–3.
        if (first.IsSingleCell() && last.IsSingleCell())
        {
            return new AreaReferenceToken(new CellRange3(thisSheet,
                    Math.Min(first.FirstRow(), last.FirstRow()),
                    Math.Min(first.FirstColumn(), last.FirstColumn()),
                    Math.Max(first.LastRow(), last.LastRow()),
                    Math.Max(first.LastColumn(), last.LastColumn())));
        }

        // If either operand covers more than one cell, the result is the Ref error.
        return ErrorToken.RefError;
    }
}
