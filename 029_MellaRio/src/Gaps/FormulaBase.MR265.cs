// Written from its callers (session 31 MR265, for the chart series list RecordList5.ParseRows): the (out book, out sheet)
// reader of a formula's 3-D reference, which the callers reach through FormulaBase under its first name (__n5feceb..., the
// name of the interface's overloads). FormulaBuilder declares it as GetBounds (so implements it), ParsedFormula, with the
// same statements, as GetPosition.
internal partial interface FormulaBase
{
    void GetBounds(out int bookIndex, out int sheetIndex);
}

internal partial class ParsedFormula
{
    void FormulaBase.GetBounds(out int bookIndex, out int sheetIndex)
    {
        GetPosition(out bookIndex, out sheetIndex);
    }
}
