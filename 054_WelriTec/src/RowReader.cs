/*
 * Reads a table row from markup. AppendRow creates a TableRow for the context's document and
 * passes it to context.ᜁ. It then sends each child element to ReadRowChild before calling
 * context.ᜀ with DocumentObjectType.TableRow. ReadRowChild descends recursively into cell-level
 * custom XML and hands named children to row-format, section or list handlers.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

class RowReader
{
    private RowReader()
    {
    }

    internal static void AppendRow(sprΰ context, RowFormat format)
    {
        TableRow row = new TableRow(context.__n72e339a6c48df2d7f70e5ceb());
        context.ᜁ(row);
        RowFormat rowFormat = row.RowFormat;

        spr᳢ reader = context.ᜏ();
        string elementName = reader.ᜭ();
        // The element name is captured before any child is read, and reader.ᜃ checks against it on
        // each pass.
        while (reader.ᜃ(elementName))
        {
            ReadRowChild(context, rowFormat);
        }

        context.ᜀ(DocumentObjectType.TableRow);
        spr᷊.ᜀ(row);
    }

    private static void ReadRowChild(sprΰ context, RowFormat format)
    {
        int key = 6;
        spr᳢ reader = context.ᜏ();

        // For cell-level custom XML, its children are read against the same row format, then
        // context.ᜀ is called with CustomXml.
        if (context.ᜂ())
        {
            AttributeName markup = MarkupParser.ᜀ(context, WelriTec.Documents.Markup.MarkupLevel.Cell);
            context.ᜁ(markup);
            while (reader.ᜃ(markup.ᜀ()))
            {
                ReadRowChild(context, format);
            }

            context.ᜀ(DocumentObjectType.CustomXml);
            return;
        }

        string name = reader.ᜭ();
        if (name != null)
        {
            if (name == BookmarkStart.b("", key))
            {
                RowFormatApplier.ᜁ(format, context);
                return;
            }

            if (name == BookmarkStart.b("", key))
            {
                RowFormatter.ᜀ(format, context);
                return;
            }

            if (name == BookmarkStart.b("", key))
            {
                SectionWriter.ᜀ(context);
                return;
            }

            if (name == BookmarkStart.b("", key))
            {
                // Targets the last item of the last cell in the last row of the last table in the
                // last section, adding a paragraph if that item is not one. It expects each of
                // those lists to be non-empty.
                TableRow lastRow = context.__n72e339a6c48df2d7f70e5ceb().LastSection.Tables[context.__n72e339a6c48df2d7f70e5ceb().LastSection.Tables.Count - 1].LastRow;
                TableCell cell = lastRow.Cells[lastRow.Cells.Count - 1];
                Paragraph paragraph = cell.Items[cell.Items.Count - 1] as Paragraph;

                if (paragraph == null)
                {
                    paragraph = cell.AddParagraph();
                }

                ListWriter.ᜀ(context, paragraph);
                return;
            }
        }

        // An element that matches no handler is not skipped outright; its children are still
        // dispatched recursively.
        string skippedName = reader.ᜭ();
        while (reader.ᜃ(skippedName))
        {
            ReadRowChild(context, format);
        }
    }
}
