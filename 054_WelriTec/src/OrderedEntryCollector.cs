using System.Collections;

internal class OrderedEntryCollector
{
    private readonly spr䟎 owner;

    private readonly int minimumCount;

    private readonly ArrayList entries;

    internal OrderedEntryCollector(spr䟎 owner)
        : this(owner, 2)
    {
    }

    internal OrderedEntryCollector(spr䟎 owner, int minimumCount)
    {
        this.owner = owner;
        this.minimumCount = minimumCount;
        entries = new ArrayList();
    }

    /// <summary>
    /// Null lists, lists shorter than minimumCount (default 2) and entries whose method_0() is -1
    /// are all dropped.
    /// </summary>
    internal void AddEntry(spr䟞 item, spr䟞[] replacements)
    {
        if (replacements != null && replacements.Length >= minimumCount)
        {
            OrderedEntry entry = new OrderedEntry();
            entry.method_1(owner.ᜁ(item));
            if (entry.method_0() == -1)
            {
                return;
            }

            entry.method_3(replacements);
            entries.Add(entry);
        }
    }

    /// <summary>
    /// Entries go in sorted order, and offset grows by count - 1 per entry when the originals
    /// are removed, by count otherwise. So with entries at 2 and 5 and three replacements each,
    /// the second set starts at 7.
    /// </summary>
    internal void Flush(bool removeOriginals)
    {
        int offset = 0;
        OrderedEntry[] sortedEntries = GetSortedEntries();
        foreach (OrderedEntry entry in sortedEntries)
        {
            int count = entry.method_2().Length;
            if (removeOriginals)
            {
                owner.ᜃ(entry.method_0() + offset);
            }

            for (int i = 0; i < count; i++)
            {
                owner.ᜀ(entry.method_0() + offset + i, entry.method_2()[i]);
            }

            offset += removeOriginals ? count - 1 : count;
        }
    }

    private OrderedEntry[] GetSortedEntries()
    {
        // ArrayList.Sort relies on OrderedEntry's own comparison.
        entries.Sort();
        return (OrderedEntry[])entries.ToArray(typeof(OrderedEntry));
    }
}
