// Written from its callers. Rest of CellFormulaCodec (src/CellFormulaCodec.cs): the one name (kkk) its callers
// give to more of its members, told apart by their arguments (as FormulaCodec's khs, in a FormulaCodec partial, for the
// twin in src/mellario.wpf.2.2.cs); each forwards to the member that does the work.
internal partial class CellFormulaCodec
{
	// Token bytes read back into a node tree (RecordCopier).
	internal DocumentNode kkk(Cell A_0, byte[] A_1, int A_2)
	{
		return ParseStoredFormula(A_0, A_1, A_2);
	}

	// A defined name's formula as a node tree (FormulaBuilder, FormulaEvaluator3.ReadCellValue, ParsedFormula).
	internal DocumentNode kkk(CellRecord A_0, Cell A_1)
	{
		return ParseFormulaFromReference(A_0, A_1);
	}

	// Whether the tokens are a one-token reference of the given kind (SheetExporter).
	internal bool kkk(byte A_0, byte[] A_1)
	{
		return CheckRecordMarker(A_0, A_1);
	}

	// Row and column of the cell a shared-formula token (tExp) points at (Cell.CompareResult, SheetExporter).
	internal void kkk(byte[] A_0, out int A_1, out int A_2)
	{
		ReadRowAndColumn(A_0, out A_1, out A_2);
	}
}
