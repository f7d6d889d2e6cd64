/*
 * Builds a table row in the document tree from markup. InsertTableRow appends a new TableRow to
 * the reader context and passes each child element of the row element to ReadRowChild.
 * ReadRowChild chooses by the element's local name whether to hand it to a row-format,
 * row-property, cell or cell-property writer, and it descends recursively into wrapping or
 * unrecognised elements. After the children are read, the context moves back up to the TableRow,
 * and TableRowCompleter then finishes the row.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Formatting;

internal class TableRowReader
{
    private TableRowReader()
    {
    }

    internal static void InsertTableRow(DocumentReader context, RowFormat format)
    {
        TableRow tableRow = new TableRow(context.GetDocument());
        context.AppendObject(tableRow);
        RowFormat rowFormat = tableRow.RowFormat;
        MarkupReader reader = context.Source();
        // The row element's name is captured here so that ReadNextChild keeps the loop to this
        // row's own children.
        string text = reader.LocalName();
        while (reader.ReadNextChild(text))
        {
            TableRowReader.ReadRowChild(context, rowFormat);
        }
        // Climbs back to the TableRow level before completion, so later content is not appended
        // inside the row's children.
        context.MoveUpTo(DocumentObjectType.TableRow);
        TableRowCompleter.Complete(tableRow);
    }

    private static void ReadRowChild(DocumentReader context, RowFormat format)
    {
        MarkupReader reader = context.Source();
        // In the main story, each child is wrapped in a cell-level markup object, its nested
        // children are read recursively, and the context then climbs back to the CustomXml level.
        if (context.IsMainStory())
        {
            BookmarkSource markup = BlockMarkupFactory.Create(context, MarkupLevel.Cell);
            context.AppendObject(markup);
            while (reader.ReadNextChild(markup.ElementName()))
            {
                TableRowReader.ReadRowChild(context, format);
            }
            context.MoveUpTo(DocumentObjectType.CustomXml);
            return;
        }
        string name = reader.LocalName();
        if (name != null)
        {
            if (name == BookmarkStart.b("嵲㕴ⱶ≸ᕺ", 15))
            {
                RowFormatWriter.Write(format, context);
                return;
            }
            if (name == BookmarkStart.b("崶掸", 15))
            {
                RowPropertiesWriter.Write(format, context);
                return;
            }
            if (name == BookmarkStart.b("ڞीྠᄢᥤࡦᱨᩪബय", 15))
            {
                CellWriter.WriteTableCell(context);
                return;
            }
            if (name == BookmarkStart.b("嵲ⱴ≶⭸⭺␼㉾堀娂昄搆済竊", 15))
            {
                // Applies cell properties to the last paragraph of the last cell of the last row
                // of the last table in the last section, and adds a paragraph if that cell's last
                // item is not one; this expects the table, row and cell to exist.
                TableRow lastRow = context.GetDocument().LastSection.Tables[context.GetDocument().LastSection.Tables.Count - 1].LastRow;
                TableCell lastCell = lastRow.Cells[lastRow.Cells.Count - 1];
                Paragraph paragraph = lastCell.Items[lastCell.Items.Count - 1] as Paragraph;
                if (paragraph == null)
                {
                    paragraph = lastCell.AddParagraph();
                }
                CellPropertyApplier.Apply(context, paragraph);
                return;
            }
        }
        // Null or unmatched names fall through to here: recursing into their children means nested
        // row content is still read.
        string text = reader.LocalName();
        while (reader.ReadNextChild(text))
        {
            TableRowReader.ReadRowChild(context, format);
        }
    }
}
