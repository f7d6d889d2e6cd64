// Written from its callers for MR137: the name (aecn) the formula printers and evaluators (FormulaPrinter,
// FormulaEvaluator3.8/.30, FormulaEvaluator4, FormulaEvaluator5, DefinedNameCollection2) give to the sheet's lookup of an
// existing cell: they test the result for null, as GetCell(row, column) returns it for a cell not there.
internal partial class Allocator
{
    internal Cell aecn(int row, int column)
    {
        return GetCell(row, column);
    }
}
