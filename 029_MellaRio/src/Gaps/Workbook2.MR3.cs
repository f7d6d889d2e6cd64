// Rest of Workbook2 (src/Workbook2.cs), written from its callers. EvaluationContext is the workbook under the name the
// colour, cell-format and part readers/writers give it: ColorFormat.2's ResolveColor(EvaluationContext) is the twin of
// ColorValue2.ResolveColor(Workbook2) (code 3: context.ahgx().feu().qir(v) = workbook.Sheets().GetPalette().GetColor(v)).
global using EvaluationContext = global::Workbook2;

internal partial class Workbook2
{
    // The sheet list (its Count, palette and name list), as the EvaluationContext callers call it.
    internal WorkbookContext ahgx()
    {
        return sheets;
    }

    // The workbook's defined names (Excel_Undo, SheetDataWriter.16): the sheet list's NamedRangeCollection (Count,
    // GetAt, Find).
    internal NamedRangeCollection GetNames()
    {
        return sheets.GetNamedRanges();
    }
}
