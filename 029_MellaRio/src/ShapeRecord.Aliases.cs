// Written from its callers: the names the formula evaluators, printers and readers (FormulaEvaluator3.ReconcileRecords,
// FormulaEvaluator7.CopyCell, FormulaPrinter, SheetExporter, the conditional-format decoder, Cell.CompareResult, CellRecord) give to the
// shared/array formula record's members (src/MellaRio.Wpf.16.cs). abqw() is the range it covers; abqy() its token bytes;
// abqx() the flag its constructor takes, set for an array formula (the BrtArrFmla reader, RecordParser.3 record 426,
// passes true and BrtShrFmla, 427, false), which the printers negate as "shift the references to the cell" as the
// token decoders do with IsHidden.
internal partial class ShapeRecord
{
    internal RangeBounds abqw()
    {
        return Range;
    }

    internal bool abqx()
    {
        return IsHidden;
    }

    internal byte[] abqy()
    {
        return Data;
    }
}
