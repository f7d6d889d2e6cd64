// Rest of FormulaCodec (src/mellario.wpf.2.2.cs): the one name (khs) its callers give to four of its members, told apart by
// their arguments; each forwards to the member that does the work.
internal partial class FormulaCodec
{
	// Formula text to token bytes (CellWriter; the out Formula4).
	internal byte[] khs(string formula, int row, int column, ParseOptions options, ValueKind valueKind, bool isShared, bool validate)
	{
		return CompileFormula(formula, row, column, options, valueKind, isShared, validate);
	}

	// A cell's formula as a node tree (FormulaEvaluator.5).
	internal FormulaNode2 khs(Cell3 cell)
	{
		return ParseCellFormula(cell);
	}

	// Token bytes read back into a node tree (FormulaEvaluator4.13, RecordCopier.2).
	internal FormulaNode2 khs(Cell3 cell, byte[] data, int offset)
	{
		return LoadFormulaRecord(cell, data, offset);
	}

	// Row and column of the cell a shared-formula token (tExp) points at (Cell3).
	internal void khs(byte[] data, out int row, out int column)
	{
		ReadDimensions(data, out row, out column);
	}
}
