/*
 * Reads one table cell: it creates a TableCell from the reader and appends it. Then, while
 * source.ᜃ returns true, it sends each name read by ᜭ to CellFormatter, to source.ᜀ, or otherwise
 * to sprᝓ.ᜂ. Finally it moves the reader up to table-cell level.
 */
namespace WelriTec
{
	internal class CellWriter
	{
		private CellWriter()
		{
		}

        internal static void WriteTableCell(sprῪ reader)
        {
            WelriTec.TableCell tableCell = new WelriTec.TableCell(reader.__n72e339a6c48df2d7f70e5ceb());
            reader.AppendObject(tableCell);
            spr᳦ source = reader.Source();
            while (source.ᜃ(WelriTec.BookmarkStart.b("", 0)))
            {
                string text = source.ᜭ();
                // A null name from ᜭ fails both tests and falls through to sprᝓ.ᜂ.
                if (text != null && text == WelriTec.BookmarkStart.b("", 0))
                {
                    CellFormatter.FormatCell(reader, tableCell.CellFormat);
                }
                else if (text != null && text == WelriTec.BookmarkStart.b("", 0))
                {
                    source.ᜀ(tableCell.CellFormat);
                }
                else
                {
                    sprᝓ.ᜂ(reader);
                }
            }
            reader.MoveUpTo(WelriTec.Documents.DocumentObjectType.TableCell);
        }
	}
}
