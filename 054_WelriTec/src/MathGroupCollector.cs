using System;
using System.Collections;

/// <summary>
/// Gathers groups of math elements and splices each group's children into the source in place of
/// the element they came from.
/// </summary>
internal class MathGroupCollector
{
    private readonly FrameSource source;
    private readonly int minCount;
    private readonly ArrayList groups;

    internal MathGroupCollector(FrameSource source) : this(source, 2)
    {
    }

    internal MathGroupCollector(FrameSource source, int minCount)
    {
        this.source = source;
        this.minCount = minCount;
        this.groups = new ArrayList();
    }

    /// <summary>
    /// Null or too-short child arrays are ignored (fewer than 2 by default). An element whose
    /// position lookup returns -1 is also skipped.
    /// </summary>
    internal void AddGroup(MathElement2 element, MathElement2[] children)
    {
        if (children != null && children.Length >= this.minCount)
        {
            MathGroup group = new MathGroup();
            group.__n5feceb66ffc86f38d952786c(((IPathContainer)this.source).__n5feceb66ffc86f38d952786c((IPathShape)element));
            if (group.__n5feceb66ffc86f38d952786c() == -1)
            {
                return;
            }
            group.__n5feceb66ffc86f38d952786c(children);
            this.groups.Add(group);
        }
    }

    /// <summary>
    /// Groups are written in sorted order. Each earlier group shifts later positions by its size
    /// minus one when the original is removed, because it replaces one element with count items.
    /// </summary>
    internal void WriteGroups(bool removeOriginal)
    {
        int offset = 0;
        MathGroup[] sortedGroups = this.GetSortedGroups();
        for (int groupIndex = 0; groupIndex < sortedGroups.Length; groupIndex++)
        {
            MathGroup group = sortedGroups[groupIndex];
            int count = group.lmu().Length;
            if (removeOriginal)
            {
                ((IPathContainer)this.source).__n6b86b273ff34fce19d6b804e(group.__n5feceb66ffc86f38d952786c() + offset);
            }
            for (int itemIndex = 0; itemIndex < count; itemIndex++)
            {
                ((IPathContainer)this.source).__n5feceb66ffc86f38d952786c(group.__n5feceb66ffc86f38d952786c() + offset + itemIndex, (IPathShape)group.lmu()[itemIndex]);
            }
            // Example: a group of 3 inserted at position 4 makes a later group at 10 land at 12.
            // This applies when the original is removed; without removal the shift is the full count.
            offset += removeOriginal ? count - 1 : count;
        }
    }

    private MathGroup[] GetSortedGroups()
    {
        // Sorting relies on MathGroup's own comparison, and it reorders the stored list itself.
        this.groups.Sort();

        return (MathGroup[])this.groups.ToArray(typeof(MathGroup));
    }
}
