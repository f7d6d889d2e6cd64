using System;
using System.Collections.ObjectModel;

internal sealed class ContentLineCollection : KeyedCollection<long, ContentLine2>
{
    /// <summary>
    /// Entries are indexed by their packed Key, so two entries with equal index and kind cannot
    /// both be stored.
    /// </summary>
    protected override long GetKeyForItem(ContentLine2 item)
    {
        if (item == null)
        {
            throw new ArgumentNullException("item");
        }
        return item.Key;
    }

    /// <summary>
    /// Returns the entry stored under the given key, or null when there is none.
    /// </summary>
    public ContentLine2 Find(long key)
    {
        // A missing key makes the indexer throw; any failure here is reported as null instead.
        try
        {
            return base[key];
        }
        catch (Exception)
        {
            return null;
        }
    }
}
