/// <summary>
/// Ordered list of key/value entries: AddEntry appends without checking keys and returns the new
/// index, while SetEntry overwrites the first entry whose key matches under == or else appends one.
/// </summary>
internal class EntryCollection : System.Collections.CollectionBase
{
	internal int AddEntry(KeyValueEntry A_0)
	{
		InnerList.Add(A_0);
		return InnerList.Count - 1;
	}

	internal void SetEntry(PropertyKey A_0, object A_1)
	{
		if (InnerList.Count > 0)
		{
			foreach (KeyValueEntry entry in InnerList)
			{
				if (entry.afqv == A_0)
				{
					entry.afqw = A_1;
					return;
				}
			}
		}
		KeyValueEntry added = new KeyValueEntry();
		added.afqv = A_0;
		added.afqw = A_1;
		InnerList.Add(added);
	}

	internal void MergeFrom(EntryCollection A_0)
	{
		foreach (KeyValueEntry entry in A_0)
		{
			// Values from the source replace same-key entries here.
			SetEntry(entry.afqv, entry.afqw);
		}
	}
}
