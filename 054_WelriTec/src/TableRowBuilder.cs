/*
 * Reads a table row from the builder's attribute reader into its document. AddTableRow creates the
 * row, hands it to builder.nwj, and calls ReadRowChild once per child until reader.jgy reports the
 * end of the row element. It then closes with builder.nwg and finalizes the row. ReadRowChild
 * wraps children in a custom XML object, sends a known element name to its handler, or walks an
 * unknown element's children recursively.
 */
using WelriTec.Formatting;

internal static class TableRowBuilder
{
	internal static void AddTableRow(DocumentBuilder builder, RowFormat format)
	{
		WelriTec.TableRow tableRow = new WelriTec.TableRow(builder.n5feceb66ffc86f38d952786c());
		builder.nwj(tableRow);
		WelriTec.Formatting.RowFormat rowFormat = tableRow.RowFormat;
		AttributeReader reader = builder.nb17ef6d19c7a5b1ee83b907c();
		// The row element's name is read once, so every loop check ends at this same element.
		string text = reader.jgq();
		while (reader.jgy(text))
		{
			ReadRowChild(builder, rowFormat);
		}
		builder.nwg(WelriTec.Documents.DocumentObjectType.TableRow);
		// Finalization runs only after the row is closed.
		RowFinalizer.mge(tableRow);
	}

	private static void ReadRowChild(DocumentBuilder builder, RowFormat rowFormat)
	{
		int key = 17;
		AttributeReader reader = builder.nb17ef6d19c7a5b1ee83b907c();
		// Children read here share the same rowFormat.
		if (builder.nwi())
		{
			BookmarkSource customXml = ElementFactory.jir(builder, ArgumentSpec.cyn);
			builder.nwj(customXml);
			while (reader.jgy(customXml.pki()))
			{
				ReadRowChild(builder, rowFormat);
			}
			builder.nwg(WelriTec.Documents.DocumentObjectType.CustomXml);
			return;
		}
		string name = reader.jgq();
		if (name != null)
		{
			if (name == WelriTec.BookmarkStart.b("", key))
			{
				RowFormatApplier.ApplyRowSettings(rowFormat, builder);
				return;
			}
			if (name == WelriTec.BookmarkStart.b("", key))
			{
				TableRowReader.ahbb(rowFormat, builder);
				return;
			}
			if (name == WelriTec.BookmarkStart.b("", key))
			{
				CustomXmlHelper.fjm(builder);
				return;
			}
			if (name == WelriTec.BookmarkStart.b("", key))
			{
				// Needs at least one table, cell and cell item.
				WelriTec.TableRow tableRow = builder.n5feceb66ffc86f38d952786c().LastSection.Tables[builder.n5feceb66ffc86f38d952786c().LastSection.Tables.Count - 1].LastRow;
				WelriTec.TableCell tableCell = tableRow.Cells[tableRow.Cells.Count - 1];
				WelriTec.Documents.Paragraph paragraph = tableCell.Items[tableCell.Items.Count - 1] as WelriTec.Documents.Paragraph;
				if (paragraph == null)
				{
					paragraph = tableCell.AddParagraph();
				}
				CellLayoutApplier.ltb(builder, paragraph);
				return;
			}
		}
		// Null or unmatched names still have their children read.
		string elementName = reader.jgq();
		while (reader.jgy(elementName))
		{
			ReadRowChild(builder, rowFormat);
		}
	}
}
