/*
 * Builds a table cell: a new TableCell is added through the context, then each child element
 * either fills the cell's format through one of two handlers or goes to CommentBodyAppender, and
 * nvg is called with TableCell at the end.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class TableCellWriter
{
    private TableCellWriter() { }
    internal static void WriteTableCell(DocumentContext3 context)
    {
        TableCell cell = new TableCell(context.__n5feceb66ffc86f38d952786c());
        context.nvj(cell);

        DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        // Any child that matches neither name goes to CommentBodyAppender.
        while (reader.jgl(BookmarkStart.b("", 1)))
        {
            string elementName = reader.jgd();
            if (elementName == BookmarkStart.b("", 1))
            {
                CellFormatHelper.ApplyCellProperties(context, cell.CellFormat);
            }
            else if (elementName == BookmarkStart.b("", 1))
            {
                reader.__n5feceb66ffc86f38d952786c(cell.CellFormat);
            }
            else
            {
                CommentBodyAppender.ply(context);
            }
        }

        context.nvg(DocumentObjectType.TableCell);
    }
}
