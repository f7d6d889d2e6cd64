using System;
using System.Collections;
using System.Drawing;

using LanvoDex.Actions;

/// <summary>
/// Holds an ordered list of regions and the methods that arrange them.
/// </summary>
internal partial class LayoutSequence : LayoutBase
{
    /// <summary>
    /// Creates an empty sequence.
    /// </summary>
    internal LayoutSequence()
    {
        maxLevel = Int16.MinValue;
        minLevel = Int16.MaxValue;
        items = new ArrayList();
    }

    /// <summary>
    /// Constructor with canvas as parameter. Any region added is passed on to the canvas.
    /// </summary>
    /// <param name="canvas"></param>
    internal LayoutSequence(LayoutHost canvas)
    {
        maxLevel = Int16.MinValue;
        minLevel = Int16.MaxValue;
        items = new ArrayList();
        host = canvas;
        hasHost = true;
    } // end constructor

    internal Region2 this[int index]
    {
        get
        {
            return (Region2)items[index];
        }
        set
        {
            if (index < this.Count)
            {
                items[index] = value;
                return;
            }
            throw new ArgumentException(PdfNamedAction.b("\u19ae\u1962\u19aa\u19b1\u19a4\u1978\u1975\u1960\u19c1\u19c8\u19ee\u19c4\u19a8\u19c6\u19d0\u196c\u1962\u19ba\u19bd\u19bb", 11));
        }
    } // end indexer declaration

    /// <summary>
    /// Groups regions that lie on almost the same line and merges the ones that are too close.
    /// </summary>
    /// <param name="isRow"></param>
    /// <param name="other"></param>
    internal void ArrangeOverlaps(bool isRow, LayoutSequence other)
    {
        this.SortBoth(isRow, other);
        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();
        int index = 1;
        while (index < this.Count)
        {
            group.Clear();
            bool close;
            do
            {
                Region2 previous = this[index - 1];
                Region2 current = this[index];
                if (isRow)
                {
                    close = Math.Abs(previous.xaa().Y - current.xaa().Y) < 3f;
                }
                else
                {
                    close = Math.Abs(previous.xaa().X - current.xaa().X) < 3f;
                }
                if (close)
                {
                    if (!group.Contains(index - 1))
                    {
                        group.Add(index - 1);
                    }
                    if (!group.Contains(index))
                    {
                        group.Add(index);
                    }
                    index++;
                }
            }
            while (close && index < this.Count);
            this.MergeGroup(isRow, this, other, group, removed);
            index++;
        }
        removed.Sort(OrderingHelpers.hkd());
        for (int i = 0; i < removed.Count; i++)
        {
            items.RemoveAt((int)removed[i]);
        }
    }

    private void MergeGroup(bool isRow, LayoutSequence sequence, LayoutSequence other, ArrayList group, ArrayList removed)
    {
        float[] positions = new float[group.Count];
        if (isRow)
        {
            for (int i = 0; i < group.Count; i++)
            {
                positions[i] = sequence[(int)group[i]].xag().X;
            }
        }
        else
        {
            for (int i = 0; i < group.Count; i++)
            {
                positions[i] = sequence[(int)group[i]].xaf().Y;
            }
        }
        int[] order = OrderingHelpers.hkd(positions);
        int index = 1;
        while (index < group.Count)
        {
            bool merge;
            do
            {
                Region2 first = sequence[(int)group[order[index - 1]]];
                Region2 second = sequence[(int)group[order[index]]];
                float gap;
                if (isRow)
                {
                    gap = Math.Min(Math.Abs(first.xaa().X - second.xaa().X), Math.Abs(first.xac().X - second.xaa().X));
                }
                else
                {
                    gap = Math.Min(Math.Abs(first.xaa().Y - second.xaa().Y), Math.Abs(first.xac().Y - second.xaa().Y));
                }
                merge = OrderingHelpers.hkd(first.xab(), second.xab()) && gap < 2f * this.GetSpacing(isRow, first, second, other);
                if (merge)
                {
                    sequence[(int)group[order[index]]] = Region2.__n5feceb66ffc86f38d952786c(second, first);
                    removed.Add((int)group[order[index - 1]]);
                    index++;
                }
            }
            while (merge && index < group.Count);
            index++;
        }
    }

    private void SortBoth(bool isRow, LayoutSequence other)
    {
        if (isRow)
        {
            this.SortByX();
            other.SortByY();
            return;
        }
        this.SortByY();
        other.SortByX();
    }

    private float GetSpacing(bool isRow, Region2 first, Region2 second, LayoutSequence other)
    {
        float spacing = 0f;
        if (isRow)
        {
            for (int i = 0; i < other.Count; i++)
            {
                Region2 item = other[i];
                if (item.xaa().X <= second.xag().X + item.wzv() && item.xaa().X >= first.xah().X - item.wzv())
                {
                    spacing = item.wzv();
                    break;
                }
            }
        }
        else
        {
            for (int j = 0; j < other.Count; j++)
            {
                Region2 item = other[j];
                if (item.xaa().Y <= first.wzz().Y + item.wzv() && item.xaa().Y >= second.xaf().Y - item.wzv())
                {
                    spacing = item.wzv();
                    break;
                }
            }
        }
        return spacing + first.wzv() + second.wzv();
    }

    /// <summary>
    /// Sorts the regions and joins neighbouring regions that overlap into one line,
    /// repeating until nothing more is joined.
    /// </summary>
    /// <param name="isRow"></param>
    internal void LayoutItems(bool isRow)
    {
        if (isRow)
        {
            this.SortByX();
        }
        else
        {
            this.SortByY();
        }
        bool merged;
        do
        {
            ArrayList removed = new ArrayList();
            merged = false;
            for (int index = this.Count - 1; index >= 1; index--)
            {
                bool found = false;
                Region2 current = this[index];
                Region2 previous = this[index - 1];
                Region2 joined = null;
                float offset = 0f;
                if (Overlaps(isRow, current, previous, current.wzv() + previous.wzv()))
                {
                    if (isRow)
                    {
                        if (OrderingHelpers.hkd(current.xab(), previous.xab())
                            && current.xaa().Y - previous.xaa().Y <= (current.wzv() + previous.wzv()) / 2f)
                        {
                            found = true;
                            offset = current.xaa().Y - previous.xaa().Y;
                            float y = previous.xaa().Y + offset / 2f;
                            joined = new Region2(new PointF(Math.Min(current.xag().X, previous.xag().X), y),
                                new PointF(Math.Max(current.xah().X, previous.xah().X), y));
                        }
                    }
                    else if (OrderingHelpers.hkd(current.xab(), previous.xab())
                        && current.xaa().X - previous.xaa().X <= (current.wzv() + previous.wzv()) / 2f)
                    {
                        found = true;
                        offset = (current.xaa().X - previous.xaa().X) / 2f;
                        float x = previous.xaa().X + offset;
                        joined = new Region2(new PointF(x, Math.Min(current.xaf().Y, previous.xaf().Y)),
                            new PointF(x, Math.Max(current.wzz().Y, previous.wzz().Y)));
                    }
                }
                if (found)
                {
                    removed.Add(index);
                    joined.__n5feceb66ffc86f38d952786c((current.wzv() + previous.wzv()) / 2f + offset);
                    joined.hja(Math.Min(current.hiz(), previous.hiz()));
                    joined.__n5feceb66ffc86f38d952786c(current.xab());
                    this[index - 1] = joined;
                    merged = true;
                }
            }
            for (int i = 0; i < removed.Count; i++)
            {
                items.RemoveAt((int)removed[i]);
            }
        }
        while (merged);
    }

    /// <summary>
    /// Returns true if either end of the second region lies within the extent of the first one,
    /// widened by the given tolerance.
    /// </summary>
    /// <param name="isRow"></param>
    /// <param name="first"></param>
    /// <param name="second"></param>
    /// <param name="f"></param>
    /// <returns></returns>
    private static bool Overlaps(bool isRow, Region2 first, Region2 second, float f)
    {
        float rowTop, rowLeft, rowBottom, rowRight;
        if (isRow)
        {
            rowTop = first.xag().X - f;
            rowBottom = first.xah().X + f;
            rowLeft = second.xag().X;
            rowRight = second.xah().X;
        }
        else
        {
            rowTop = first.xaf().Y - f;
            rowBottom = first.wzz().Y + f;
            rowLeft = second.xaf().Y;
            rowRight = second.wzz().Y;
        }
        if (rowLeft >= rowTop && rowLeft <= rowBottom)
        {
            return true;
        }
        return rowRight >= rowTop && rowRight <= rowBottom;
    }

    /// <summary>
    /// Draws every region together with its index.
    /// </summary>
    /// <param name="g"></param>
    /// <param name="point"></param>
    internal override void DrawIndices(Graphics g, PointF point)
    {
        for (int i = 0; i < this.Count; i++)
        {
            this[i].__n5feceb66ffc86f38d952786c(g, point);
            g.DrawString(i.ToString(),
                new Font(PdfNamedAction.b("\uf119\uf12f\uf125\uf12c\uf11f\uf133\uf130\uf12b\uf103\uf10b\uf119\uf101", 9), 3f),
                new SolidBrush(Color.Black), this[i].xag().X - point.X, this[i].xaf().Y - point.Y);
        }
    }

    /// <summary>
    /// Orients every region from left to right and sorts the sequence.
    /// </summary>
    internal void SortByY()
    {
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i].xaa().X > this[i].xac().X)
            {
                this[i].wzy();
            }
            else if (this[i].xaa().X == this[i].xac().X && this[i].xaa().Y > this[i].xac().Y)
            {
                this[i].wzy();
            }
        }
        items.Sort(Region2.wzw());
    }

    /// <summary>
    /// Orients every region from top to bottom and sorts the sequence.
    /// </summary>
    internal void SortByX()
    {
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i].xaa().Y > this[i].xac().Y)
            {
                this[i].wzy();
            }
            else if (this[i].xaa().Y == this[i].xac().Y && this[i].xaa().X > this[i].xac().X)
            {
                this[i].wzy();
            }
        }
        items.Sort(Region2.__n5feceb66ffc86f38d952786c());
    }

    /// <summary>
    /// Adds the region unless an equal one is already present, updates the level range
    /// and passes the region on to the canvas.
    /// </summary>
    /// <param name="p"></param>
    internal void AddRegion(Region2 p)
    {
        if (!this.ContainsItem(p))
        {
            items.Add(p);
            minLevel = Math.Min(minLevel, p.hiz());
            maxLevel = Math.Max(maxLevel, p.hiz());
            if (hasHost)
            {
                host.__n5feceb66ffc86f38d952786c(p);
            }
        }
    }

    /// <summary>
    /// This method will check if the region is already in the sequence or not.
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    internal bool ContainsItem(Region2 p)
    {
        bool flag = false;
        for (int i = 0; i < this.Count; i++)
        {
            if (Region2.wzv(this[i], p))
            {
                flag = true;
                break;
            }
        }
        return flag;
    }

    /// <summary>
    /// This method will find the region in the sequence and remove it if found and return true.
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    internal bool RemoveItem(Region2 p)
    {
        bool flag = false;
        for (int i = this.Count - 1; i >= 0; i--)
        {
            if (Region2.wzv(this[i], p))
            {
                items.RemoveAt(i);
                flag = true;
                break;
            }
        }
        return flag;
    }

    /// <summary>
    /// Removes every region of the given sequence and returns true if any was removed.
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    internal bool RemoveAllOf(LayoutSequence p)
    {
        bool flag = false;
        int i = 0;
        while (i < p.Count)
        {
            flag |= this.RemoveItem(p[i]);
            i++;
        }
        return flag;
    }

    /// <summary>
    /// Return the total number of regions in the sequence.
    /// </summary>
    internal int Count
    {
        get
        {
            return items.Count;
        }
    }
}
