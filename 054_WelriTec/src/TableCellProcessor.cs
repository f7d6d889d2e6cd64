/*
 * Builds a table cell: the cell is pushed as the current container, each child element either sets
 * its CellFormat or goes to DocumentObjectInserter, and then it is popped.
 */
using WelriTec;
using WelriTec.Documents;

internal class TableCellProcessor
{
    private TableCellProcessor()
    {
    }

    internal static void BuildTableCell(DocumentContext4 context)
    {
        TableCell cell = new TableCell(context.GetDocument());
        context.PushContainer(cell);
        DocumentReader reader = context.GetReader();
        while (reader.ReadToChildElement(BookmarkStart.b("", 9)))
        {
            string elementName = reader.LocalName();
            if (elementName == BookmarkStart.b("", 9))
            {
                CellFormatApplier.ApplyCellFormat(context, cell.CellFormat);
            }
            else if (elementName == BookmarkStart.b("", 9))
            {
                reader.ReadCellFormat(cell.CellFormat);
            }
            else
            {
                DocumentObjectInserter.ProcessNodeTree(context);
            }
        }
        // Popping by TableCell type closes this cell, so later content goes back to the outer
        // container.
        context.PopContainer(DocumentObjectType.TableCell);
    }
}
