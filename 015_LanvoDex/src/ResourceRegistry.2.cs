/*
 * Collects region entries and named points. WriteAll then looks up each flagged entry's point by
 * its text, ignoring case, and writes the entries in insertion order.
 */
using System.Collections;
using System.Collections.Specialized;

internal class ResourceRegistry
{
	internal ArrayList entries;

	internal Hashtable namedPoints;

	internal ResourceRegistry()
	{
		entries = new ArrayList();
		namedPoints = CollectionsUtil.CreateCaseInsensitiveHashtable();
	}

	internal void AddEntry(RegionEntry entry)
	{
		try
		{
			entries.Add(entry);
		}
		catch
		{
		}
	}

	internal void AddNamedEntry(string name, IndexedPoint point)
	{
		try
		{
			// A repeated name overwrites the earlier point. A null name throws, and the error is
			// swallowed.
			namedPoints[name] = point;
		}
		catch
		{
		}
	}

	internal void WriteAll(PdfWriter writer)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			RegionEntry entry = (RegionEntry)entries[i];
			if (entry.HasIndexFlag())
			{
				// A text with no registered name sets the point to null, replacing any point
				// parsed in the constructor.
				entry.Point((IndexedPoint)namedPoints[entry.Text()]);
			}
			entry.WriteTo(writer);
		}
	}
}
