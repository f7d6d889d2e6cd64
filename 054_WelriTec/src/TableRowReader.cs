/*
 * Builds a TableRow from the current XML element, dispatching each child by local name to format,
 * cell or paragraph handlers and recursing into markup-wrapped or unrecognised elements so nested
 * known children are still read.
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

	internal static void AddRow(DocumentReader reader, RowFormat format)
	{
		TableRow tableRow = new TableRow(reader.Document);
		reader.ChangeCurrentObject(tableRow);
		RowFormat rowFormat = tableRow.RowFormat;
		XmlReaderContext context = reader.Context;
		string rowElementName = context.GetLocalName();

		// Loops until the row element closes, then moves back to the row before post-processing.
		while (context.ReadChildElement(rowElementName))
		{
			ReadRowChild(reader, rowFormat);
		}

		reader.MoveToAncestor(DocumentObjectType.TableRow);
		RowPostProcessor.Process(tableRow);
	}

	private static void ReadRowChild(DocumentReader reader, RowFormat rowFormat)
	{
		int stringKey = 0;
		XmlReaderContext context = reader.Context;

		// Section breaks wrap children in a cell-level markup object, read them recursively, then
		// return to the CustomXml ancestor.
		if (reader.IsSectionBreak)
		{
			MarkupLevelProvider markup = MarkupFactory.Create(reader, MarkupLevel.Cell);
			reader.ChangeCurrentObject((DocumentObject)markup);
			while (context.ReadChildElement(markup.GetElementName()))
			{
				ReadRowChild(reader, rowFormat);
			}
			reader.MoveToAncestor(DocumentObjectType.CustomXml);
			return;
		}

		string elementName = context.GetLocalName();
		if (elementName != null)
		{
			if (elementName == BookmarkStart.b("", stringKey))
			{
				RowFormatWriter.Apply(rowFormat, reader);
				return;
			}
			if (elementName == BookmarkStart.b("", stringKey))
			{
				RowFormatApplier.Apply(rowFormat, reader);
				return;
			}
			if (elementName == BookmarkStart.b("", stringKey))
			{
				TableCellBuilder.AddTableCell(reader);
				return;
			}
			if (elementName == BookmarkStart.b("spr᭟", stringKey))
			{
				// Cell properties go to the last paragraph of the last cell of the last table in
				// the last section, adding one when that cell ends otherwise.
				TableRow lastRow = reader.Document.LastSection.Tables[reader.Document.LastSection.Tables.Count - 1].LastRow;
				TableCell lastCell = lastRow.Cells[lastRow.Cells.Count - 1];
				Paragraph paragraph = lastCell.Items[lastCell.Items.Count - 1] as Paragraph;
				if (paragraph == null)
				{
					paragraph = lastCell.AddParagraph();
				}
				CellPropertyApplier.Apply(reader, paragraph);
				return;
			}
		}

		// Recursing rather than skipping lets known nested elements still be handled.
		string unknownElementName = context.GetLocalName();
		while (context.ReadChildElement(unknownElementName))
		{
			ReadRowChild(reader, rowFormat);
		}
	}
}
