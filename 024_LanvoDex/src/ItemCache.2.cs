internal class ItemCache
{
    /// <summary>
    /// Gets the entries.
    /// </summary>
    internal EntryStore Entries
    {
        get { return m_entries; }
    }

    /// <summary>
    /// Stores the record under its key.
    /// </summary>
    internal void Add(ItemRecord record)
    {
        m_store.Put(record.GetKey(), record);
    }
    /// <summary>
    /// Gets the record for the key, or creates a new one.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns>The record.</returns>
    internal ItemRecord GetOrCreate(int key)
    {
        ItemRecord record = (ItemRecord)m_store.Get(key);
        if (record != null)
        {
            return record;
        }
        record = new ItemRecord(m_entries);
        record.SetKey(key);
        return record;
    }

    readonly EntryStore m_entries = new EntryStore();

    readonly KeyedStore m_store = new KeyedStore();
}
