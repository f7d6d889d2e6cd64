/*
 * Imports a table row from markup. ApplyRowFormat makes a new TableRow the importer's current
 * object, feeds each child element to ReadRowContent, then returns to the TableRow ancestor and
 * applies the row defaults. ReadRowContent dispatches on the element name and recurses into
 * floating wrappers and unmatched elements.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Formatting;

internal class RowFormatter
{
    private RowFormatter()
    {
    }

    internal static void ApplyRowFormat(DocumentImporterBase importer, RowFormat format)
    {
        RowFormat rowFormat = (RowFormat)format.uzd();
        TableRow row = new TableRow(importer.__n5feceb66ffc86f38d952786c(), rowFormat);
        importer.ReplaceCurrentObject(row);
        ShapeAttributeReader reader = importer.Owner();
        string elementName = reader.ecd();
        // The same rowFormat object given to the TableRow constructor is passed down, so the child
        // readers work on that object.
        while (reader.__n4e07408562bedb8b60ce05c1(elementName))
        {
            ReadRowContent(importer, rowFormat);
        }
        importer.MoveToAncestor(DocumentObjectType.TableRow);
        TableGridWriter.ApplyRowDefaults(row);
    }

    private static void ReadRowContent(DocumentImporterBase importer, RowFormat format)
    {
        ShapeAttributeReader reader = importer.Owner();
        // In a floating context, a CellInfo at MarkupLevel.Cell becomes the current object. Its
        // children are read recursively, and the importer then moves to the CustomXml ancestor.
        if (importer.IsFloating())
        {
            CellInfo cell = CellFactory.aafa(importer, MarkupLevel.Cell);
            importer.ReplaceCurrentObject(cell);
            while (reader.__n4e07408562bedb8b60ce05c1(cell.acdf()))
            {
                ReadRowContent(importer, format);
            }
            importer.MoveToAncestor(DocumentObjectType.CustomXml);
            return;
        }

        string name = reader.ecd();
        if (name != null)
        {
            if (name == ColumnCollection.b("", 8))
            {
                RowFormatBuilder.adid(format, importer);
                return;
            }
            if (name == ColumnCollection.b("", 8))
            {
                RowPropertyReader.ReadRowProperties(format, importer);
                return;
            }
            if (name == ColumnCollection.b("", 8))
            {
                TableCellBuilder.AddTableCell(importer);
                return;
            }
            if (name == ColumnCollection.b("", 8))
            {
                // Targets the last paragraph of the last cell of the last row of the last table in
                // the last section, and adds a paragraph when the cell's last item is not one.
                Document document = importer.__n5feceb66ffc86f38d952786c();
                TableRow lastRow = document.LastSection.Tables[document.LastSection.Tables.Count - 1].LastRow;
                TableCell lastCell = lastRow.Cells[lastRow.Cells.Count - 1];
                Paragraph paragraph = lastCell.Items[lastCell.Items.Count - 1] as Paragraph;
                if (paragraph == null)
                {
                    paragraph = lastCell.AddParagraph();
                }
                ParagraphInserter.mcx(importer, paragraph);
                return;
            }
        }

        // A null or unmatched name is not skipped as a whole: its children are read through
        // ReadRowContent, so the recursion follows the markup nesting.
        string endName = reader.ecd();
        while (reader.__n4e07408562bedb8b60ce05c1(endName))
        {
            ReadRowContent(importer, format);
        }
    }
}
