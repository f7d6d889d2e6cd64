/*
 * Holds AttributePairTarget items in insertion order; each Add returns the new item's index.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.Collections;

internal class RecordCollection : CollectionBase
{
    internal RecordCollection()
    {
    }

    internal void AddRange(RecordCollection source)
    {
        for (int index = 0; index < source.Count; ++index)
        {
            // Each source item is passed through aykr to a new instance instead of adding the
            // source object itself.
            var l = new AttributePairTarget();
            l.aykr(source[index]);
            this.InnerList.Add(l);
        }
    }

    public AttributePairTarget this[int index]
    {
        get
        {
            // Only the upper bound is checked here; a negative index reaches ArrayList, which
            // throws ArgumentOutOfRangeException.
            if (index >= this.InnerList.Count)
            {
                throw new ArgumentException(CellsColor.b(string.Empty, 18) + index);
            }
            return (AttributePairTarget)this.InnerList[index];
        }
    }

    public int Add(CellLocation location, int value)
    {
        this.InnerList.Add((object)new AttributePairTarget(location, value));
        return this.Count - 1;
    }

    public int Add(AttributePairTarget item)
    {
        this.InnerList.Add((object)item);
        return this.Count - 1;
    }
}
