/*
 * Keeps a list of ItemHolder2 entries and reports a size of two units per entry, adding two when
 * kind is 4 and two more when the collection is inactive.
 */
using System.Collections;

internal partial class EntryCollection
{
	internal bool isEnabled = false;

	internal long startOffset;

	internal long endOffset;

	private ArrayList entries;

	internal AlignmentKind2 kind = (AlignmentKind2)5;

	internal bool isActive = true;

	public ArrayList GetEntries()
	{
		return entries;
	}

	public EntryCollection()
	{
		entries = new ArrayList();
	}

	public void AddEntry(ItemHolder2 entry)
	{
		entries.Add(entry);
	}

	internal int GetTotalSize()
	{
		// Example: three entries with kind 4 and isActive false give 6 + 2 + 2 = 10.
		int size = 2 * GetEntries().Count;
		if (kind == (AlignmentKind2)4)
		{
			size += 2;
		}
		if (!isActive)
		{
			size += 2;
		}
		return size;
	}
}
