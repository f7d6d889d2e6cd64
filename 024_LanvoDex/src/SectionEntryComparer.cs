/*
 * Orders SectionEntry2 objects by ascending SortKey for non-generic sorting.
 */
using System.Collections;



internal class SectionEntryComparer : IComparer
{
		public int Compare(object x, object y)
		{
			SectionEntry2 entry = x as SectionEntry2;
			SectionEntry2 entry2 = y as SectionEntry2;
			// Both arguments must be SectionEntry2 instances.
			return entry.SortKey.CompareTo(entry2.SortKey);
		}
}
