/*
 * Builds a TableRow from nested markup read through a sprῡ reader. WriteRow creates the row and
 * passes it to reader.ᜁ. It calls ReadRowChild for each child while xmlReader.ᜃ holds, then calls
 * reader.ᜀ(DocumentObjectType.TableRow) and spr᷋.ᜀ. ReadRowChild sends each child, by element
 * name, to a row-format, format, custom-xml or cell-content handler. It wraps cell-level custom
 * markup in a CellItem and recurses into unmatched elements.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class TableRowWriter
{
    private TableRowWriter()
    {
    }

    internal static void WriteRow(sprῡ reader, RowFormat format)
    {
        TableRow tableRow = new TableRow((IDocument) reader.__n72e339a6c48df2d7f70e5ceb());
        reader.ᜁ((DocumentObject) tableRow);
        // Children write into the new row's own RowFormat.
        RowFormat rowFormat = tableRow.RowFormat;
        spr᳣ xmlReader = reader.ᜏ();
        string elementName = xmlReader.ᜭ();
        while (xmlReader.ᜃ(elementName))
            TableRowWriter.ReadRowChild(reader, rowFormat);
        reader.ᜀ(DocumentObjectType.TableRow);
        spr᷋.ᜀ(tableRow);
    }

    private static void ReadRowChild(sprῡ reader, RowFormat rowFormat)
    {
        int key = 9;
        spr᳣ xmlReader = reader.ᜏ();

        // When ᜂ() is true, the child becomes a CellItem at cell level. Its children are read
        // recursively with the same row format, and reader.ᜀ(CustomXml) closes it before
        // returning.
        if (reader.ᜂ())
        {
            CellItem cellItem = MarkupBuilder.ᜀ(reader, MarkupLevel.Cell);
            reader.ᜁ((DocumentObject) cellItem);
            while (xmlReader.ᜃ(cellItem.ᜀ()))
                TableRowWriter.ReadRowChild(reader, rowFormat);
            reader.ᜀ(DocumentObjectType.CustomXml);
            return;
        }

        string name = xmlReader.ᜭ();
        if (name != null)
        {
            // Each branch compares the name against a string from BookmarkStart.b with key 9, and
            // the first match handles the element and returns.
            if (name == BookmarkStart.b(string.Empty, key))
            {
                RowFormatWriter.ᜁ(rowFormat, reader);
                return;
            }
            if (name == BookmarkStart.b(string.Empty, key))
            {
                FormatWriter.ᜀ(rowFormat, reader);
                return;
            }
            if (name == BookmarkStart.b(string.Empty, key))
            {
                CustomXmlWriter.ᜀ(reader);
                return;
            }
            if (name == BookmarkStart.b(string.Empty, key))
            {
                // Assumes the last section already holds a table whose last row has a cell with at
                // least one item; an empty Tables, Cells or Items collection makes the Count - 1
                // index -1.
                TableRow lastRow = reader.__n72e339a6c48df2d7f70e5ceb().LastSection.Tables[reader.__n72e339a6c48df2d7f70e5ceb().LastSection.Tables.Count - 1].LastRow;
                TableCell lastCell = lastRow.Cells[lastRow.Cells.Count - 1];
                Paragraph paragraph = (object) lastCell.Items[lastCell.Items.Count - 1] as Paragraph;
                // Content goes into the cell's last paragraph; a new one is added only when the
                // last item is not a Paragraph.
                if (paragraph == null)
                    paragraph = lastCell.AddParagraph();
                CellContent.ᜀ(reader, paragraph);
                return;
            }
        }

        // A null or unmatched name is not dropped: its children are walked recursively, so
        // recognized descendants are still handled.
        string skippedName = xmlReader.ᜭ();
        while (xmlReader.ᜃ(skippedName))
            TableRowWriter.ReadRowChild(reader, rowFormat);
    }
}
