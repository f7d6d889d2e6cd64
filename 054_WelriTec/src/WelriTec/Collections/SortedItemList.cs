// Written from its callers (SubdocumentTable, DocumentTableWriter, DocumentChunkReader, 055 SubdocumentTableIndex): the generic sorted list of the .doc tables, entries keyed by character position; a position with no entry reads as null, as GetOrCreateEntry checks.
using System.Collections.Generic;

namespace WelriTec.Collections
{
	internal class SortedItemList<TKey, TValue> : SortedList<TKey, TValue>
	{
		internal new TValue this[TKey key]
		{
			get
			{
				TValue value;
				TryGetValue(key, out value);
				return value;
			}
			set { base[key] = value; }
		}

		internal TKey GetKey(int index)
		{
			return Keys[index];
		}

		internal TValue GetByIndex(int index)
		{
			return Values[index];
		}

		// A copy holding the same entries, for callers that walk it while they move keys in this list (CompoundDocumentFile).
		internal SortedItemList<TKey, TValue> CloneAll()
		{
			SortedItemList<TKey, TValue> copy = new SortedItemList<TKey, TValue>();
			foreach (KeyValuePair<TKey, TValue> entry in this)
			{
				copy.Add(entry.Key, entry.Value);
			}
			return copy;
		}
	}
}
