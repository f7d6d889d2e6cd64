/*
 * Reads one table row from markup. AddRow creates a TableRow in the reader's document, passes it
 * to reader.ᜁ, and reads child elements while element.ᜃ accepts the row's own name. It then closes
 * the row with ᜀ(TableRow) and hands it to spr᷌.ᜀ. ReadRowElement dispatches each child: wrappers
 * recurse into their content, recognised names go to helpers, and anything else is descended into.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Formatting;

internal class RowContentReader
{
    private RowContentReader()
    {
    }

    internal static void AddRow(sprῥ reader, RowFormat format)
    {
        // Child elements are applied to this new row's own RowFormat.
        TableRow row = new TableRow((WelriTec.Interface.IDocument) reader.__n72e339a6c48df2d7f70e5ceb());
        reader.ᜁ((DocumentObject) row);
        RowFormat rowFormat = row.RowFormat;
        spr᳢ element = reader.ᜏ();
        string name = element.ᜭ();
        while (element.ᜃ(name))
        {
            ReadRowElement(reader, rowFormat);
        }
        reader.ᜀ(DocumentObjectType.TableRow);
        spr᷌.ᜀ(row);
    }

    private static void ReadRowElement(sprῥ reader, RowFormat format)
    {
        spr᳢ element = reader.ᜏ();
        // When ᜂ is true, a CellInfo is built at cell markup level, its children are read
        // recursively with the same format, and the wrapper closes as CustomXml.
        if (reader.ᜂ())
        {
            CellInfo cellInfo = CellFactory.ᜀ(reader, MarkupLevel.Cell);
            reader.ᜁ((DocumentObject) cellInfo);
            while (element.ᜃ(cellInfo.ᜀ()))
            {
                ReadRowElement(reader, format);
            }
            reader.ᜀ(DocumentObjectType.CustomXml);
            return;
        }

        string name = element.ᜭ();
        if (name != null)
        {
            if (name == BookmarkStart.b("", 8))
            {
                RowFormatApplier.ᜁ(format, reader);
                return;
            }
            if (name == BookmarkStart.b("", 8))
            {
                RowFormatWriter.ᜀ(format, reader);
                return;
            }
            if (name == BookmarkStart.b("", 8))
            {
                TableRowBuilder.BuildRow(reader);
                return;
            }
            if (name == BookmarkStart.b("", 8))
            {
                // Needs at least one table, row, cell and cell item to exist, since each lookup
                // takes the last entry by Count - 1.
                TableRow row = reader.__n72e339a6c48df2d7f70e5ceb().LastSection.Tables[reader.__n72e339a6c48df2d7f70e5ceb().LastSection.Tables.Count - 1].LastRow;
                TableCell cell = row.Cells[row.Cells.Count - 1];
                Paragraph paragraph = cell.Items[cell.Items.Count - 1] as Paragraph;
                // If the cell's last item is not a paragraph, a new one is added so the content
                // still has a target.
                if (paragraph == null)
                {
                    paragraph = cell.AddParagraph();
                }
                ParagraphWriter.ᜀ(reader, paragraph);
                return;
            }
        }

        // A null or unrecognised name lands here, and its children are read recursively so nested
        // content is still reached.
        string elementName = element.ᜭ();
        while (element.ᜃ(elementName))
        {
            ReadRowElement(reader, format);
        }
    }
}
