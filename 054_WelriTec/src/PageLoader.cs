/*
 * Looks up one archive entry and, if it exists, fills a new reader.ShapeTable from key/value pairs
 * found in its matching child nodes. The cursor is stored in reader.CurrentToken so ReadShapeEntry
 * reads from the same position.
 */
using System.Collections;
using WelriTec;

internal class PageLoader
{
	private PageLoader()
	{
	}

	internal static void WriteEntries(RtfDocumentReader reader)
	{
		ArchiveEntry entry = reader.InputBuffer.Find(BookmarkStart.b("", 9));
		if (entry == null)
		{
			// ShapeTable is left unchanged when the entry is absent.
			return;
		}
		reader.ShapeTable = new Hashtable();
		NodeCursor cursor = new NodeCursor(entry.ContentStream);
		reader.CurrentToken = cursor;
		while (cursor.ReadWithin(BookmarkStart.b("", 9)))
		{
			string name = cursor.GetName();
			if (name != null && name == BookmarkStart.b("", 9))
			{
				ReadShapeEntry(reader);
			}
			else
			{
				cursor.Skip();
			}
		}
	}

	private static void ReadShapeEntry(RtfDocumentReader reader)
	{
		NodeCursor cursor = reader.CurrentToken;
		string key = null;
		string value = null;
		while (cursor.ReadNext())
		{
			string name = cursor.GetName();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", 4))
			{
				key = cursor.ReadValue();
			}
			else if (name == BookmarkStart.b("", 4))
			{
				value = cursor.ReadValue();
			}
		}
		// Nodes without a key are dropped; Hashtable.Add throws ArgumentException if a key
		// repeats.
		if (key != null)
		{
			reader.ShapeTable.Add(key, value);
		}
	}
}
