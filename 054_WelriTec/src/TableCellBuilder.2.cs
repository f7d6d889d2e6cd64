/*
 * Creates a table cell, makes it the importer's current object, and dispatches each child element
 * to a cell-format reader or to TableCloser until the cell element ends.
 */
using WelriTec;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;

internal class TableCellBuilder
{
	private TableCellBuilder()
	{
	}

	internal static void AddTableCell(DocumentImporterBase importer)
	{
		TableCell tableCell = new TableCell(importer.__n5feceb66ffc86f38d952786c());
		importer.ReplaceCurrentObject(tableCell);
		ShapeAttributeReader reader = importer.Owner();
		while (reader.__n4e07408562bedb8b60ce05c1(WelriTec.Collections.ColumnCollection.b("", 17)))
		{
			string text = reader.ecd();
			if (text == WelriTec.Collections.ColumnCollection.b("", 17))
			{
				CellFormatWriter.mfs(importer, tableCell.CellFormat);
			}
			else if (text == WelriTec.Collections.ColumnCollection.b("", 17))
			{
				reader.sqn(tableCell.CellFormat);
			}
			else
			{
				TableCloser.acfj(importer);
			}
		}
		// Moves the importer back to a TableCell ancestor once the cell's children are processed.
		importer.MoveToAncestor(DocumentObjectType.TableCell);
	}
}
