/*
 * A binary reference operator with code 15 and precedence 5 that yields the rectangle where two
 * references overlap.
 */
using System;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class RangeIntersectionToken : SegmentMatcher
{
    public override byte GetTokenCode()
    {
        return 15;
    }

    public override int GetPrecedence()
    {
        return 5;
    }

    public override void AppendOperator(StringBuilder rvaClass, ParseContext ws)
    {
        int refToken_loc = 13;
        rvaClass.Append(CellsColor.GetString("", refToken_loc));
    }

    /// <summary>
    /// A reference spanning more than one sheet gives #REF!. The overlap takes the larger of the
    /// first rows and columns and the smaller of the last ones; for example, A1:C3 and B2:D4 give
    /// B2:C3. If either range of the result is empty, #NULL! is returned.
    /// </summary>
    protected override Operand Evaluate(CellReference refA, CellReference refB, CellRange3 sheet, ParseContext context)
    {
        if (sheet != null && sheet.FirstSheet != sheet.LastSheet)
        {
            return ErrorValue.RefError;
        }
        int firstRow = Math.Max(refA.GetFirstRow(), refB.GetFirstRow());
        int lastRow = Math.Min(refA.GetLastRow(), refB.GetLastRow());
        if (firstRow > lastRow)
        {
            return ErrorValue.NullError;
        }
        int firstColumn = Math.Max(refA.GetFirstColumn(), refB.GetFirstColumn());
        int lastColumn = Math.Min(refA.GetLastColumn(), refB.GetLastColumn());
        if (firstColumn > lastColumn)
        {
            return ErrorValue.NullError;
        }
        return new ReferenceFormula(new CellReference(sheet, firstRow, firstColumn, lastRow, lastColumn));
    }
}
