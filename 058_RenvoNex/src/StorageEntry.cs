/*
 * Represents a named node in a tree, with an optional type and offset and a sorted list of
 * children keyed by string.
 */
using System.Collections;

internal class StorageEntry
{
    private readonly string name;

    private readonly uint propertyType;

    /// <summary>
    /// Stays -1 when only a name is given, and GetRank returns it as is.
    /// </summary>
    private readonly long valueOffset = -1L;

    private readonly SortedList subNodes;

    public string GetName()
    {
        return name;
    }

    public long GetRank()
    {
        return valueOffset;
    }

    public SortedList GetProperties()
    {
        return subNodes;
    }

    public uint GetSequence()
    {
        return propertyType;
    }

    internal StorageEntry(string name)
    {
        this.name = name;
        subNodes = new SortedList(StringLengthComparer.GetInstance());
    }

    internal StorageEntry(string name, uint property_type, long value_offset)
        : this(name)
    {
        valueOffset = value_offset;
        propertyType = property_type;
    }

    /// <summary>
    /// Scans every child and compares keys with ordinal ==, not with the list's comparer, and
    /// returns null when no key matches.
    /// </summary>
    internal StorageEntry FindChild(string name)
    {
        foreach (DictionaryEntry entry in GetProperties())
            if ((string)entry.Key == name)
                return (StorageEntry)entry.Value;

        return null;
    }
}
