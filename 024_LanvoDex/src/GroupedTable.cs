/*
 * A Hashtable from int keys to inner Hashtables of GroupEntry keyed by entry.Key. AddToGroup
 * creates a group on first use and keeps the first entry for a duplicate key. The int indexer
 * returns null for unknown groups.
 */
using System.Collections;

internal class GroupedTable : Hashtable
{
    public void AddToGroup(int key, GroupEntry entry)
    {
        if (!base.ContainsKey(key))
        {
            base[key] = new Hashtable();
        }
        Hashtable group = (Hashtable)base[key];
        if (!group.ContainsKey(entry.Key))
        {
            group.Add(entry.Key, entry);
        }
    }

    public Hashtable this[int key]
    {
        get
        {
            if (base.ContainsKey(key))
            {
                return (Hashtable)base[(object)key];
            }
            return null;
        }
    }
}
