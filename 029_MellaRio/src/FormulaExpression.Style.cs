// Rest of FormulaExpression (src/FormulaExpression.GetContextSheet.cs): IRecordProperties.Style(), the area of the defined name a Name
// formula points at. Its second rendering src/FormulaBuilder.cs holds it as GetAreaInfo (same slot, between IsRangeToken/
// IsReadOnly and ReadRowIndex/Left); the workbook's names are its sheet list's (Workbook2.fef() = WorkbookContext.rft()).
using System;

internal partial class FormulaExpression
{
	public CellRange6 Style()
	{
		if (kind != ValueKind4.Name)
		{
			return null;
		}
		CellRecord record = null;
		int index = 4;
		switch (tokens[index])
		{
		case 35:
		case 67:
		case 99:
			record = workbook.fef().ouq(BitConverter.ToInt16(tokens, index + 1) - 1);
			break;
		case 57:
		case 89:
		case 105:
		{
			int reference = BitConverter.ToInt16(tokens, index + 1);
			int sheetIndex = workbook.rdz().klz(workbook.Sheets(), reference);
			if (sheetIndex != -1)
			{
				record = workbook.fef().ouq(BitConverter.ToInt16(tokens, index + 3) - 1);
			}
			break;
		}
		}
		if (record == null)
		{
			return null;
		}
		return record.GetRange();
	}
}
