/*
 * Groups drawable items in a Hashtable keyed by insertion count and divides them at a vertical
 * position into two new groups. Split visits each item in turn: items that yield a Scaler
 * contribute pieces to both sides, and the rest go whole to one side based on their bounds. The
 * two groups are wrapped in a SplitResult, which replaces an empty side with null. GetCount and
 * GetPaths read the same table.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

class PathGroup
{
    /// <summary>
    /// Items are keyed by the Count at the time of insertion (0, 1, 2 and so on), but Hashtable
    /// enumeration does not promise that order.
    /// </summary>
    internal Hashtable Paths = new Hashtable();

    public PathGroup()
    {
    }

    public PathGroup(GraphicsPath path)
    {
        // The first item gets key 0.
        this.Paths.Add((object)this.Paths.Count, (object)path);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual RectangleF GetBounds()
    {
        RectangleF result = default(RectangleF);
        IEnumerator enumerator = this.GetPaths();
        // A group with no items returns an empty rectangle.
        if (!enumerator.MoveNext())
        {
            return default(RectangleF);
        }
        result = default(RectangleF);
        while (enumerator.MoveNext())
        {
            ArrayUtil item = (ArrayUtil)((DictionaryEntry)enumerator.Current).Value;
            RectangleF rect = default(RectangleF);
            rect.Inflate(result.Width, result.Height);
        }
        return result;
    }

    public virtual void Add(IScaleFactory item)
    {
        // Using Count as the key keeps keys unique as long as entries are only ever added.
        this.Paths.Add((object)this.Paths.Count, (object)item);
    }

    public virtual SplitResult Split(float position)
    {
        PathGroup first = new PathGroup();
        PathGroup second = new PathGroup();
        IEnumerator enumerator = this.Paths.GetEnumerator();
        while (enumerator.MoveNext())
        {
            DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
            IScaleFactory item = (IScaleFactory)dictionaryEntry.Value;
            // A non-null Scaler divides the item: every piece from asws() joins the first group
            // and every piece from aswr() joins the second.
            Scaler scaler = item.__n5feceb66ffc86f38d952786c(position);
            if (scaler != null)
            {
                IScaleFactory[] firstItems = scaler.asws();
                int i = 0;
                while (i < firstItems.Length)
                {
                    first.Add(firstItems[i]);
                    i++;
                }
                IScaleFactory[] secondItems = scaler.aswr();
                int j = 0;
                while (j < secondItems.Length)
                {
                    second.Add(secondItems[j]);
                    j++;
                }
            }
            else
            {
                // Otherwise the item is placed whole by comparing the top edge Y of its bounds
                // with position.
                RectangleF bounds = default(RectangleF);
                // Items whose top lies above position go to the first half.
                if (bounds.Y > position)
                {
                    second.Add(item);
                }
                else if (bounds.Y == position)
                {
                    // An item exactly at position goes to the first group only when its height is
                    // zero; with position 10, Y 10 and height 0 goes first, Y 10 and height 5
                    // second, Y 8 first and Y 12 second.
                    if (bounds.Height == 0f)
                    {
                        first.Add(item);
                    }
                    else
                    {
                        second.Add(item);
                    }
                }
                else
                {
                    first.Add(item);
                }
            }
        }
        // SplitResult turns a side with no items into null.
        return new SplitResult(first, second);
    }

    public virtual IEnumerator GetPaths()
    {
        return this.Paths.GetEnumerator();
    }

    public virtual int GetCount()
    {
        return this.Paths.Count;
    }

    internal class SplitResult
    {
        internal readonly PathGroup FirstPart;

        internal readonly PathGroup SecondPart;

        [System.Runtime.CompilerServices.SpecialName]
        public virtual PathGroup First()
        {
            return this.FirstPart;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual PathGroup Second()
        {
            return this.SecondPart;
        }

        public SplitResult(PathGroup first, PathGroup second)
        {
            // An empty or null group is stored as null, so callers must check First() and Second()
            // for null rather than for a zero count.
            if (first != null && first.GetCount() > 0)
            {
                this.FirstPart = first;
            }
            else
            {
                this.FirstPart = null;
            }
            if (second != null && second.GetCount() > 0)
            {
                this.SecondPart = second;
            }
            else
            {
                this.SecondPart = null;
            }
        }
    }
}
