/*
 * Keeps string pairs in insertion order in a list that is created on first access and searched
 * linearly. Set either replaces a matching entry in place or appends a new one. The index
 * accessors read pairs back by position.
 */
using System.Collections.Generic;

/// <summary>Ordered list of key/value string pairs.</summary>
internal class KeyValueList
{
    private List<KeyValueEntry> entries;

    public KeyValueList()
    {
    }

    private List<KeyValueEntry> Entries
    {
        get
        {
            // The list is created lazily, so any access through this property, including Count,
            // allocates it.
            if (entries == null)
            {
                entries = new List<KeyValueEntry>();
            }

            return entries;
        }
    }

    public void Set(string key, string value)
    {
        int index = IndexOfPair(key, key);
        // When no match is found the pair is appended and gets index Count-1. A replaced pair
        // keeps its old position.
        if (index == -1)
        {
            Entries.Add(new KeyValueEntry(key, value));
            return;
        }

        // Entries are immutable, so a replacement stores a new entry object.
        Entries[index] = new KeyValueEntry(key, value);
    }

    private int IndexOfPair(string key, string value)
    {
        // String == compares ordinally and case-sensitively, and two nulls count as equal.
        return Entries.FindIndex(entry => entry.Value == value && entry.Key == key);
    }

    private int IndexOfKey(string key)
    {
        return Entries.FindIndex(entry => entry.Value == key);
    }

    public string ValueAt(int index)
    {
        // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list indexer.
        return Entries[index].Value;
    }

    public string KeyAt(int index)
    {
        return Entries[index].Key;
    }

    public int Count
    {
        get
        {
            return Entries.Count;
        }
    }

    public bool ContainsKey(string key)
    {
        return IndexOfKey(key) != -1;
    }

    public bool ContainsPair(string key, string value)
    {
        return IndexOfPair(key, value) != -1;
    }

    private class KeyValueEntry
    {
        private string key;

        private string value;

        public KeyValueEntry(string key, string value)
        {
            this.value = value;
            this.key = key;
        }

        public string Key
        {
            get
            {
                return key;
            }
        }

        public string Value
        {
            get
            {
                return value;
            }
        }
    }
}
