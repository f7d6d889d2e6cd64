/*
 * Builds one TableCell from a context's reader: registers the cell, dispatches each child element
 * by name, then calls context.ᜀ with TableCell.
 */
using WelriTec;
using WelriTec.Documents;

internal class TableRowBuilder
{
	private TableRowBuilder()
	{
	}

	internal static void BuildRow(sprῥ context)
	{
		TableCell tableCell = new TableCell(context.__n72e339a6c48df2d7f70e5ceb());
		context.ᜁ(tableCell);
		spr᳢ reader = context.ᜏ();
		while (reader.ᜃ("cell"))
		{
			string name = reader.ᜭ();
			if (name == "cMar")
			{
				CellFormatWriter.ᜀ(context, tableCell.CellFormat);
			}
			else if (name == BookmarkStart.b("", 19))
			{
				reader.ᜀ(tableCell.CellFormat);
			}
			else
			{
				// Unrecognized names are handed to sprᝓ.ᜂ with the context.
				sprᝓ.ᜂ(context);
			}
		}
		context.ᜀ(DocumentObjectType.TableCell);
	}
}
