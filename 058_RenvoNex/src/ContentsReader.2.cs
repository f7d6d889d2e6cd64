/*
 * Returns the bytes of the first entry in the collection whose name matches "contents"
 * case-insensitively. It reads them from the storage stream of that name into a buffer sized by
 * the entry's content length, or returns null if no entry matches. Before searching, it passes
 * FindEmbeddedName's result to the base's LastResult.
 */
using System.IO;

internal class ContentsReader : OleObjectEmbedder
{
	public override byte[] ReadData(ArchiveEntry entry, DocumentItemCollection items, StreamStorage storage)
	{
		base.LastResult(FindEmbeddedName(entry, items, storage));
		foreach (ArchiveEntry item in items)
		{
			if (string.Compare(item.Name(), "contents", ignoreCase: true) != 0)
			{
				continue;
			}
			byte[] array = new byte[item.ContentLength()];
			Stream stream = storage.GetStream(item.Name());
			stream.Seek(0L, SeekOrigin.Begin);
			stream.Read(array, 0, (int)item.ContentLength());
			return array;
		}
		return null;
	}

	public override DocumentFormat Format
	{
		get
		{
			return DocumentFormat.Acrobat();
		}
	}
}
