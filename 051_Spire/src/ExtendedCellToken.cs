/*
 * A cell reference token with the same five-byte layout whose override returns a fixed string from
 * FormatsExport.b.
 */
using Spire.DataExport.XLS.Formula;
using Spire.DataExport.Common;

internal class ExtendedCellToken : CellReferenceToken
{
    public ExtendedCellToken(FormulaTokenCode code)
        : base(code)
    {
    }

    public override string __n5feceb66ffc86f38d952786c()
    {
        return FormatsExport.b("", 5);
    }
}
