// Written from its callers (PropertyList.GetSortedEntries, out SettingsStore and PropertyBag.2: the sorted copy of
// a declaration list, `new SortedList(map, new KeyComparer())`): the key order of the declaration names, declared nowhere at
// top level (ContentHasher/PropertyDigest/ConfigHasher nest their own). Ordinal order of the names, as those nested twins.
using System.Collections;

internal class KeyComparer : IComparer
{
	int IComparer.Compare(object x, object y)
	{
		return string.CompareOrdinal((string)x, (string)y);
	}
}
