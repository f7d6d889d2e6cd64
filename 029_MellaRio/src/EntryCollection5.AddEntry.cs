/*
 * Stores TaggedValue entries in CollectionBase's inner list and treats their Descriptor as a
 * lookup key. Put updates the first entry with a matching key or appends a new one, GetValue reads
 * the first match, and CopyFrom merges another collection through Put.
 */
using System.Collections;

internal partial class EntryCollection5 : CollectionBase
{
    internal int AddEntry(TaggedValue entry)
    {
        // Appends without checking for an existing key and returns the new entry's index.
        return base.InnerList.Add(entry);
    }

    internal void Put(PropertyKey key, object value)
    {
        if (base.InnerList.Count > 0)
        {
            foreach (object obj in base.InnerList)
            {
                TaggedValue entry = (TaggedValue)obj;
                if (entry.Descriptor == key)
                {
                    entry.Tag = value;
                    return;
                }
            }
        }
        TaggedValue newEntry = new TaggedValue();
        newEntry.Descriptor = key;
        newEntry.Tag = value;
        // Reached only when no entry matched, so Put never adds a duplicate key.
        base.InnerList.Add(newEntry);
    }

    internal object GetValue(PropertyKey key)
    {
        if (base.InnerList.Count > 0)
        {
            foreach (object obj in base.InnerList)
            {
                TaggedValue entry = (TaggedValue)obj;
                // Keys are matched with PropertyKey's == operator. Because AddEntry allows duplicate
                // keys, the first matching entry wins.
                if (entry.Descriptor == key)
                {
                    return entry.Tag;
                }
            }
        }
        // A missing key and a stored null both yield null.
        return null;
    }

    internal void CopyFrom(EntryCollection5 other)
    {
        foreach (object obj in other)
        {
            TaggedValue entry = (TaggedValue)obj;
            // Existing keys are overwritten. If the other collection holds the same key twice, its
            // later entry wins.
            this.Put(entry.Descriptor, entry.Tag);
        }
    }

    public EntryCollection5()
    {
    }
}
