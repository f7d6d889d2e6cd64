/*
 * Maps an index to a level by starting from a fixed base level and letting each stored range that
 * covers the index supply its own value, so later matching ranges override earlier ones. Ranges
 * are added one at a time, written in insertion order into a PdfArray, and duplicated on clone.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using LanvoDex.Actions;

[DefaultMember("Item")]
internal class LevelRangeCollection : spr6358
{
    private int baseLevel;
    private List<spr6196> ranges;

    public LevelRangeCollection(int baseLevel)
    {
        this.ranges = new List<spr6196>();
        this.baseLevel = baseLevel;
    }

    public override int GetItem(int index)
    {
        int level = this.GetBaseLevel();
        using (List<spr6196>.Enumerator enumerator = this.ranges.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                spr6196 current = enumerator.Current;
                // Both bounds are inclusive; an index outside every range keeps the base level.
                if ((index < current.__n5feceb66ffc86f38d952786c()) || (index > current.__n6b86b273ff34fce19d6b804e()))
                {
                    continue;
                }
                // There is no break, so the last matching range in insertion order decides the
                // result.
                level = current.__n5feceb66ffc86f38d952786c(index);
            }
        }
        return level;
    }

    /// <summary>
    /// Counts ranges, not the indices they cover.
    /// </summary>
    public override int Count()
    {
        return this.ranges.Count;
    }

    public void Add(spr6196 range)
    {
        if (range == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        this.ranges.Add(range);
    }

    internal override PdfArray ToPdfArray()
    {
        PdfArray array = new PdfArray();
        using (List<spr6196>.Enumerator enumerator = this.ranges.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                // Each range appends its own entries to the shared array.
                enumerator.Current.__n5feceb66ffc86f38d952786c(array);
            }
        }
        return array;
    }

    public override spr6358 Clone()
    {
        LevelRangeCollection copy = base.MemberwiseClone() as LevelRangeCollection;
        // MemberwiseClone shares the original list, so a fresh list of copied ranges keeps edits
        // to the clone from reaching the original.
        copy.ranges = new List<spr6196>(this.ranges.Count);
        foreach (spr6196 range in this.ranges)
        {
            copy.ranges.Add(range.__nd4735e3a265e16eee03f5971());
        }
        return copy;
    }

    public int GetBaseLevel()
    {
        return this.baseLevel;
    }
}
