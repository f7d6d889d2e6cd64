/*
 * A binary reference operator with code 17 and precedence 1 that yields one reference covering
 * both operands.
 */
using System;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class RangeUnionToken : SegmentMatcher
{
    public override byte GetTokenCode()
    {
        return 17;
    }

    public override void AppendOperator(StringBuilder rvaClass, ParseContext ws)
    {
        int refToken_loc = 16;
        rvaClass.Append(CellsColor.GetString("", refToken_loc));
    }

    public override int GetPrecedence()
    {
        return 1;
    }

    /// <summary>
    /// Either invalid reference gives #REF!. The result is the bounding rectangle rather than an
    /// exact union: A1:A2 and C5 give A1:C5, which includes cells in neither operand.
    /// </summary>
    protected override Operand Evaluate(CellReference refA, CellReference refB, CellRange3 sheet, ParseContext context)
    {
        if (!refA.IsValid() || !refB.IsValid())
        {
            return ErrorValue.RefError;
        }
        int num3 = Math.Min(refA.GetFirstRow(), refB.GetFirstRow());
        int num4 = Math.Min(refA.GetFirstColumn(), refB.GetFirstColumn());
        int num5 = Math.Max(refA.GetLastRow(), refB.GetLastRow());
        int num6 = Math.Max(refA.GetLastColumn(), refB.GetLastColumn());
        CellReference reference = new CellReference(sheet, num3, num4, num5, num6);
        return new ReferenceFormula(reference);
    }
}
