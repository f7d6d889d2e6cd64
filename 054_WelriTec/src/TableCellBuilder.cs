/*
 * Reads a table-cell element into a new cell. Two child names feed the cell's format, and every
 * other child goes to the generic handler.
 */
using WelriTec;
using WelriTec.Documents;

internal class TableCellBuilder
{
	private TableCellBuilder()
	{
	}

	internal static void AddTableCell(DocumentReaderState A_0)
	{
		TableCell tableCell = new TableCell(A_0.Document());
		A_0.ChangeCurrentObject(tableCell);
		ElementReader reader = A_0.Context();
		while (reader.ReadChild(BookmarkStart.DecodeString("М!गढ़попшЫ(।сэ़/ਓ੍", 9)))
		{
			string text = reader.LocalName();
			if (text != null)
			{
				if (text == BookmarkStart.DecodeString("ҮҰझयђѣ", 9))
				{
					CellFormatter.ApplyRowFormat(A_0, tableCell.CellFormat);
					continue;
				}
				if (text == BookmarkStart.DecodeString("ҮҰझयђѦ", 9))
				{
					reader.ReadCellFormat(tableCell.CellFormat);
					continue;
				}
			}
			ElementDispatcher.ReadUnknownElement(A_0);
		}
		// Whatever current object the nested content left behind, this returns the reader to a
		// table cell.
		A_0.MoveToAncestor(DocumentObjectType.TableCell);
	}
}
