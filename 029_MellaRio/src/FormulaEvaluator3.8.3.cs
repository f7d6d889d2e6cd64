/*
 * Resolves a cell reference in formula text to a value on a worksheet chosen by sheet index,
 * returning a reference error when there is no workbook, the cell name fails to parse, or the
 * sheet index is out of range. For shared formulas the parsed coordinates are first shifted by the
 * current cell's offset from a base position held in the token data.
 */
using System;

internal partial class FormulaEvaluator3
{
    internal ColorPalette Context;

    internal EvaluationContext Context2;

    internal void Forward(EvaluationContext2 A_0, EvaluationContext2 A_1)
    {
        if (Context != 0)
        {
            return;
        }
        A_1.Assign(A_0);
    }

    private object ResolveReference(CellFormulaSource A_0, SpreadsheetNode A_1, EvaluationContext2 A_2, int A_3)
    {
        int num3 = 10;
        if (!Context2.HasWorkbook())
        {
            return ErrorValue3.Reference;
        }
        string text = A_0.GetText();
        text = text.Replace(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num3), "");
        int x;
        int y;
        if (!ValueConverter.TryParseCellName(text, out x, out y))
        {
            return ErrorValue3.Reference;
        }
        // Ensures an entry for A_3 exists before its sheet index is looked up.
        Context2.GetWorksheets().GetSheetReferences().EnsureReference(A_3);
        int num5 = Context2.GetWorksheets().GetSheetReferences().GetSheetIndex(A_3);
        if (num5 >= Context2.GetWorksheets().Count)
        {
            return ErrorValue3.Reference;
        }
        if (num5 < 0)
        {
            return ErrorValue3.Reference;
        }
        if (A_2.IsSharedFormula())
        {
            // The unsigned 16-bit value at offset 3 is the base column and the byte at offset 5 is
            // the base row.
            byte[] array = A_2.GetTokenData();
            int num4 = (int)BitConverter.ToUInt16(array, 3);
            int num7 = array[5];
            if (A_0.GetText().IndexOf('$') != 0)
            {
                x += A_2.GetColumn() - num4;
            }
            if (A_0.GetText().LastIndexOf('$') != 0)
            {
                y += A_2.GetRow() - num7;
            }
        }
        return EvaluateReference(A_1, Context2.GetWorksheets().GetSheet(num5), A_2, x, y);
    }
}
