/*
 * Bundles two Hashtables, NameIndex and ValueCache, which the constructor creates empty.
 */
using System.Collections;

internal class LookupTables2
{
	internal Hashtable NameIndex;
	internal Hashtable ValueCache;

	internal LookupTables2()
	{
		NameIndex = new Hashtable();
		ValueCache = new Hashtable();
	}
}
