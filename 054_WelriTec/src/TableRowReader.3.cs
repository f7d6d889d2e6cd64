/*
 * Creates a TableRow for the document from procInfo, hands it to procInfo.ᜁ, and fills it by
 * calling LoadRowContent while defTable.ᜃ accepts the name read at the start. LoadRowContent
 * dispatches on the name from defTable.ᜭ(): four names go to row-format, cell, custom XML and
 * paragraph writers, and other names recurse. When procInfo.ᜂ() is true, the recursion is wrapped
 * in a CellContext instead. Each nested object goes to procInfo.ᜁ before its loop and is followed
 * by procInfo.ᜀ with an object type.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal class TableRowReader
{
	private TableRowReader() { }

	internal static void AddTableRow( sprῡ procInfo, WelriTec.Formatting.RowFormat currentTableRowProperties )
	{
		TableRow row;
		row = new TableRow( procInfo.__n72e339a6c48df2d7f70e5ceb() as IDocument );
        procInfo.ᜁ( (DocumentObject)row );

        WelriTec.Formatting.RowFormat formatTAP1 = row.RowFormat;

        spr᳠ defTable = procInfo.ᜏ();
        string op = defTable.ᜭ();
		while ( defTable.ᜃ( op ) )
		{
            LoadRowContent( procInfo, formatTAP1 );
		}

        procInfo.ᜀ( WelriTec.Documents.DocumentObjectType.TableRow );
	    spr᷈.ᜀ(row);
	}

	private static void LoadRowContent( sprῡ procInfo, WelriTec.Formatting.RowFormat currentTableRowProperties )
	{
		spr᳠ defTable = procInfo.ᜏ();

	    if (procInfo.ᜂ())
	    {
	        CellContext sepx = CellFactory.ᜀ(procInfo, WelriTec.Documents.Markup.MarkupLevel.Cell);

	        procInfo.ᜁ((DocumentObject)sepx);

	        while (defTable.ᜃ(sepx.ᜀ()))
	        {
	            LoadRowContent(procInfo, currentTableRowProperties);
	        }

	        procInfo.ᜀ(DocumentObjectType.CustomXml);
	        return;
	    }

	    TableRow row;
	    TableCell cell;
	    Paragraph paragraph;

	    switch (defTable.ᜭ())
	    {
	        case "sprmTDefTable":
	        {
	            RowFormatWriter.ᜁ( currentTableRowProperties, procInfo);
	            return;
	        }
	        case "sprmTDxaLeft":
	        {
	            TableCellWriter.ᜀ(currentTableRowProperties, procInfo);
	            return;
	        }
	        case "sprmTDefTable10":
	        {
                CustomXmlWriter.ᜀ(procInfo);
                return;
	        }
	        case "sprmTDxaLeft180":
	        {
	            // Writes into the last item of the last cell of the last table's last row if that
	            // item is a Paragraph, otherwise into a newly added paragraph; each of these
	            // collections must be non-empty.
	            row = procInfo.__n72e339a6c48df2d7f70e5ceb().LastSection.Tables[
	                procInfo.__n72e339a6c48df2d7f70e5ceb().LastSection.Tables.Count - 1].LastRow;
	            cell = row.Cells[row.Cells.Count - 1];
	            paragraph = (cell.Items[cell.Items.Count - 1]) as Paragraph;

	            if (paragraph == null)
	            {
	                paragraph = cell.AddParagraph();
	            }

	            ParagraphWriter.ᜀ(procInfo, paragraph);
	            return;
	        }
	    }

	    // Any unlisted name recurses over its children with the same row format.
	    string elementName = defTable.ᜭ();
	    while (defTable.ᜃ(elementName))
	    {
	        LoadRowContent(procInfo, currentTableRowProperties);
	    }
	}
}
