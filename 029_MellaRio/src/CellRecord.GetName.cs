// The defined name (NAME record) CellRecord under the name the formula readers give it (CellFormulaSource: they take it
// from the workbook's name list, GetFormulaSources()/GetNames(), and read FormulaText, which CellRecord holds), with the
// member names they call: the name text, the 1-based sheet scope (0 = workbook), the workbook and the formula bytes.
global using CellFormulaSource = global::CellRecord;

internal partial class CellRecord
{
    internal string GetName() => Text();

    internal string Name() => Text();

    internal int SheetCount() => Index();

    internal WorkbookContext Workbook() => Book;

    internal byte[] FormulaBytes => Data();
}
