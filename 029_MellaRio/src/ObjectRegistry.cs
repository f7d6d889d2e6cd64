internal class ObjectRegistry
{
	internal void SetEntry(PropertyKey2 key, object value)
	{
		if (entries.ContainsKey(key))
		{
			entries.Remove(key);
		}
		entries.Add(key, value);
	}

	internal object GetEntry(PropertyKey2 key)
	{
		return entries[key];
	}

	internal System.Collections.Hashtable entries = new System.Collections.Hashtable();
}
