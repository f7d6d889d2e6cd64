/*
 * Parses a list of ResourceItems and reports the value of the item chosen by a stored 1-based
 * index.
 */
using System.Collections.Generic;

class ResourceGroup
{
    private ushort offset;
    private ushort currentIndex;
    private ushort itemCount;
    private List<ResourceItem> items;

    public ResourceGroup(ushort offset)
    {
        this.offset = offset;
    }
    /// <summary>
    /// All item offsets are read before any item is parsed, because ResourceItem.Read seeks away.
    /// Item offsets count from the group start.
    /// </summary>
    public void Read(int baseOffset, BigEndianReader2 reader)
    {
        reader.Seek(baseOffset + offset);
        currentIndex = reader.ReadUInt16();
        itemCount = reader.ReadUInt16();
        items = new List<ResourceItem>();
        for (int i = 0; i < itemCount; i++)
        {
            ushort itemOffset = reader.ReadUInt16();
            ResourceItem item = new ResourceItem(itemOffset);
            items.Add(item);
        }
        int j = 0;
        while (j < items.Count)
        {
            items[j].Read(baseOffset + offset, reader);
            j++;
        }
    }
    /// <summary>
    /// currentIndex is 1-based: with 3 items, an index of 2 returns the second item's value. An
    /// index of 0 or one past the count returns 0, as does a call before Read, when the index is
    /// still 0.
    /// </summary>
    public short CurrentValue()
    {
        if (currentIndex >= 1)
        {
            if (currentIndex <= items.Count)
            {
                return items[currentIndex - 1].Value;
            }
        }
        return 0;
    }
}
