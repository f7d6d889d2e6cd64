// Factory of the formula object (IRecordProperties, built as FormulaExpression) for a workbook and sheet, optionally
// parsed from formula text; under the names its callers (SheetCell, BiffSheetReader, CellRecordWriter, TextBoxFormat) use.
internal static class CellFactory
{
	internal static IRecordProperties amnr(Workbook2 A_0, SheetContext A_1)
	{
		return new FormulaExpression(A_0, A_1);
	}

	internal static IRecordProperties amnr(Workbook2 A_0, SheetContext A_1, string A_2)
	{
		return new FormulaExpression(A_0, A_1, A_2);
	}

	internal static IRecordProperties Create(Workbook2 A_0, SheetContext A_1)
	{
		return amnr(A_0, A_1);
	}

	internal static IRecordProperties Create(Workbook2 A_0, SheetContext A_1, string A_2)
	{
		return amnr(A_0, A_1, A_2);
	}

	internal static IRecordProperties CreateRecord(Workbook2 A_0, SheetContext A_1)
	{
		return amnr(A_0, A_1);
	}

	internal static IRecordProperties CreateProperties(Workbook2 A_0, SheetContext A_1)
	{
		return amnr(A_0, A_1);
	}
}
