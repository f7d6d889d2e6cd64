internal class ObjectRegistry
{
#if MELLARIO_OBJECTREGISTRY_UNUSED // SetEntry/GetEntry: called by no file; their key type PropertyKey2 is declared nowhere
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
#endif

	internal System.Collections.Hashtable entries = new System.Collections.Hashtable();
}
