// Written from its caller: Workbook2.MergeSheets gives an external name of a linked book the
// formula of the same-named defined name in the re-read book; the text is encoded to tokens the way a defined name
// encodes its own (CellRecord.Formula2/UpdateFormula: name context, reference operands) and becomes the name's data.
internal partial class CellRecord3
{
	internal void SetFormula(WorkbookContext book, string formula)
	{
		if (formula == null || formula == "")
		{
			return;
		}
		SetData(book.rhn().EncodeFormulaText(formula, 0, 0, GridlineMode.Name, OperandKind.Reference, false, true));
	}
}
