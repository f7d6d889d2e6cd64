/*
 * Groups layout items kept in one or more lists inside lhq and addresses them by one flat index
 * across all lists. Text runs added through Add take the Y of the first run added, tracked in
 * pendingY with -1 meaning unset. Other methods read or shift item positions and combine item
 * lengths, values and measured text heights.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;

[DefaultMember("Item")]
internal partial class ShapeGroup : ElementGroup
{
    internal ShapeGroup() : base()
    {
        this.pendingY = ShapeGroup.UnsetY;
    }

    internal ShapeGroup(ArrayList items) : base()
    {
        this.pendingY = ShapeGroup.UnsetY;
        this.lhq.aspy(items);
    }

    /// <summary>
    /// A ShapeGroup argument is flattened: each of its leaf items is added one by one, so text runs
    /// are still aligned.
    /// </summary>
    internal ShapeGroup(LayoutItem item) : base()
    {
        this.pendingY = ShapeGroup.UnsetY;
        ShapeGroup group = item as ShapeGroup;
        if (group != null)
        {
            for (int i = 0; i < group.LeafCount(); i++)
            {
                this.Add(group.GetItem(i));
            }
            return;
        }
        this.Add(item);
    }

    internal ElementWrapper GetPrefix(int count)
    {
        return new ElementWrapper(0, count, this.lhq);
    }

    internal override bool Add(LayoutItem item)
    {
        TextRunEnumerator run = item as TextRunEnumerator;
        if (run != null)
        {
            this.AlignBaseline(run);
        }
        return base.Add(item);
    }

    /// <summary>
    /// The first run fixes pendingY; later runs at another Y are moved to it with their X kept. A
    /// run whose Y is exactly -1 leaves pendingY unset, so the next run becomes the reference.
    /// </summary>
    private void AlignBaseline(TextRunEnumerator run)
    {
        if (this.pendingY == ShapeGroup.UnsetY)
        {
            this.pendingY = run.__n4e07408562bedb8b60ce05c1().Y;
            return;
        }
        PointF position = run.__n4e07408562bedb8b60ce05c1();
        if (position.Y == this.pendingY)
        {
            return;
        }
        PointF current = run.__n4e07408562bedb8b60ce05c1();
        run.__n5feceb66ffc86f38d952786c(new PointF(current.X, this.pendingY));
    }

    /// <summary>
    /// Adds the offset to every item's position, e.g. (2,3) moved by (1,-1) becomes (3,2).
    /// </summary>
    internal void OffsetAll(PointF offset)
    {
        for (int i = 0; i < this.LeafCount(); i++)
        {
            PointF pointF = this.GetItem(i).__n4e07408562bedb8b60ce05c1();
            this.GetItem(i).__n5feceb66ffc86f38d952786c(new PointF(pointF.X + offset.X, pointF.Y + offset.Y));
        }
    }

    /// <summary>
    /// Sums n item lengths and n-1 gaps between neighbours, then divides by those 2n-1 terms. For
    /// example, lengths 4 and 6 with a gap of 2 give (4+2+6)/3 = 4.
    /// </summary>
    internal override float TotalLength()
    {
        if (this.LeafCount() <= 0)
        {
            return 0f;
        }
        float result = this.GetItem(this.LeafCount() - 1).TotalLength();
        for (int i = 0; i < this.LeafCount() - 1; i++)
        {
            result += (float)GeometryHelper3.aocb(this.GetItem(i), this.GetItem(i + 1));
            result += this.GetItem(i).TotalLength();
        }
        return result / (2 * this.LeafCount() - 1);
    }

    internal RectangleF ContentBounds()
    {
        return base.FirstChildBounds();
    }

    /// <summary>
    /// The flat index is reduced by each list's size until it falls inside one. With lists of 3 and
    /// 2 items, index 4 becomes 1 in the second list. An index out of range throws.
    /// </summary>
    internal LayoutItem GetItem(int index)
    {
        if (this.ChildCount() == 1)
        {
            if (index >= 0 && index < this.lhq.asqa(0).Count)
            {
                return (LayoutItem)this.lhq.asqa(0)[index];
            }
            throw new InvalidOperationException("");
        }
        if (this.ChildCount() > 1)
        {
            for (int i = 0; i < this.lhq.aspy(); i++)
            {
                if (index < 0)
                {
                    throw new InvalidOperationException("");
                }
                if (index < this.lhq.asqa(i).Count)
                {
                    return (LayoutItem)this.lhq.asqa(i)[index];
                }
                index -= this.lhq.asqa(i).Count;
            }
        }
        throw new InvalidOperationException("");
    }

    /// <summary>
    /// Sums the value over the enumerated entries; an empty group gives 0.
    /// </summary>
    internal override float MaxAbsoluteValue()
    {
        float num = 0f;
        foreach (ElementWrapper wrapper in this)
        {
            num += wrapper.GetCurrent().MaxAbsoluteValue();
        }
        return num;
    }

    internal int ChildCount()
    {
        return this.GroupCount();
    }

    /// <summary>
    /// Returns the first item's position, so an empty group throws.
    /// </summary>
    internal override PointF __n4e07408562bedb8b60ce05c1()
    {
        return this.GetItem(0).__n4e07408562bedb8b60ce05c1();
    }

    internal override void __n5feceb66ffc86f38d952786c(PointF position)
    {
        base.SetAnchor(position);
    }

    /// <summary>
    /// One list is counted directly; otherwise the sizes of all lists are summed.
    /// </summary>
    internal int LeafCount()
    {
        int num;
        if (this.lhq.aspy() == 1)
        {
            num = this.lhq.asqa(0).Count;
        }
        else
        {
            num = 0;
            for (int i = 0; i < this.lhq.aspy(); i++)
            {
                num += this.lhq.asqa(i).Count;
            }
        }
        return num;
    }

    /// <summary>
    /// Takes the tallest measured text height among direct text runs. For styled groups, both their
    /// enumerated children and AllElements are checked. Other item types add nothing, and with no
    /// text the result is 0.
    /// </summary>
    internal float MaxHeight()
    {
        float num = 0f;
        foreach (ElementWrapper wrapper in this)
        {
            TextRunEnumerator run = wrapper.GetCurrent() as TextRunEnumerator;
            if (run != null)
            {
                num = Math.Max(num, run.FontValue().zai(run.Content()).Height);
                continue;
            }
            StyledTextGroup group = wrapper.GetCurrent() as StyledTextGroup;
            if (group != null)
            {
                foreach (ElementWrapper child in group)
                {
                    num = ShapeGroup.MaxTextHeight(num, child);
                }
                foreach (ElementWrapper element in group.AllElements)
                {
                    num = ShapeGroup.MaxTextHeight(num, element);
                }
            }
        }
        return num;
    }

    private static float MaxTextHeight(float height, ElementWrapper wrapper)
    {
        TextRunEnumerator run = wrapper.GetCurrent() as TextRunEnumerator;
        if (run != null)
        {
            height = Math.Max(height, run.FontValue().zai(run.Content()).Height);
        }
        return height;
    }

    static ShapeGroup()
    {
        ShapeGroup.UnsetY = -1f;
    }
}
