/*
 * Holds text items in inner lists under dir and treats them as one flat sequence: Count sums the
 * list sizes, and GetItem maps a flat index into the right list. Group items added through
 * TryAddItem are aligned to a shared Y, where the first group fixes baseY and later groups are
 * moved onto it. Offset moves every item, Height averages item heights together with the gaps
 * between neighbors, and TotalLength sums lengths over the enumerated flow items.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;

[DefaultMember("Item")]
internal partial class TextLineCollection : spr᳠
{
    internal TextLineCollection()
    {
        this.baseY = TextLineCollection.unsetY;
    }

    internal TextLineCollection(ArrayList items)
    {
        this.baseY = TextLineCollection.unsetY;
        // Items from the list go straight into dir without passing through TryAddItem, so their
        // groups are not aligned to baseY.
        this.dir.ᜀ(items);
    }

    internal TextLineCollection(sprḕ item)
    {
        this.baseY = TextLineCollection.unsetY;
        // Another collection is flattened: each of its items goes through TryAddItem, so its
        // groups get aligned here as well.
        TextLineCollection other = item as TextLineCollection;
        if (other != null)
        {
            for (int i = 0; i < other.Count(); i++)
            {
                this.TryAddItem(other.GetItem(i));
            }
            return;
        }
        this.TryAddItem(item);
    }

    internal IFlowItem GetRunAt(int index)
    {
        return new IFlowItem(0, index, this.dir);
    }

    internal override bool TryAddItem(sprḕ item)
    {
        Group group = item as Group;
        if (group != null)
        {
            this.AlignToBaseline(group);
        }
        return base.TryAddItem(item);
    }

    private void AlignToBaseline(Group group)
    {
        // The first group seen only records its start Y. A later group starting at (30, 62) while
        // baseY is 50 is given (30, 50) through Translate, which keeps its X.
        if (this.baseY == TextLineCollection.unsetY)
        {
            this.baseY = group.StartPoint().Y;
            return;
        }
        PointF start = group.StartPoint();
        if (start.Y != this.baseY)
        {
            PointF current = group.StartPoint();
            group.Translate(new PointF(current.X, this.baseY));
        }
    }

    internal void Offset(PointF offset)
    {
        // Each item is handed its start point plus the offset; for example, start (5, 20) with
        // offset (2, -3) passes (7, 17) to Translate.
        for (int i = 0; i < this.Count(); i++)
        {
            PointF start = this.GetItem(i).StartPoint();
            this.GetItem(i).Translate(new PointF(start.X + offset.X, start.Y + offset.Y));
        }
    }

    internal override float Height()
    {
        // Averages n item heights together with the n-1 LayoutMath.mbb values between neighbors.
        // Heights 10 and 12 with a value of 4 between them give (12 + 4 + 10) / 3 ≈ 8.67, and an
        // empty collection gives 0.
        float total = this.Count() > 0 ? this.GetItem(this.Count() - 1).Height() : 0f;
        for (int i = 0; i < this.Count() - 1; i++)
        {
            total += (float)LayoutMath.mbb(this.GetItem(i), this.GetItem(i + 1));
            total += this.GetItem(i).Height();
        }
        if (this.Count() > 0)
        {
            return total / (2 * this.Count() - 1);
        }
        return 0f;
    }

    /// <summary>
    /// A flat index walks the inner lists, subtracting each list's size as it goes; with sizes 3
    /// and 4, index 5 becomes index 2 of the second list. A negative or too-large index throws
    /// InvalidOperationException.
    /// </summary>
    internal sprḕ GetItem(int index)
    {
        int key = 1;
        if (this.ItemCount() == 1)
        {
            if (index < 0 || index >= this.dir.ᜀ(0).Count)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            return (sprḕ)this.dir.ᜀ(0)[index];
        }
        // This is reached only when ItemCount() is not 1, so a value of 0 or below throws here.
        if (this.ItemCount() <= 1)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        for (int list = 0; list < this.dir.ᜋ(); list++)
        {
            if (index < 0)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            if (index < this.dir.ᜀ(list).Count)
            {
                return (sprḕ)this.dir.ᜀ(list)[index];
            }
            index -= this.dir.ᜀ(list).Count;
        }
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    internal override float TotalLength()
    {
        float total = 0f;
        // The manual enumerator loop, with disposal in finally, matches what foreach does; each
        // element must be an IFlowItem, or the cast throws.
        IEnumerator enumerator = this.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                IFlowItem item = (IFlowItem)enumerator.Current;
                total += item.ᜇ().TotalLength();
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return total;
    }

    internal int ItemCount()
    {
        return this.diz();
    }

    internal override PointF StartPoint()
    {
        // Throws InvalidOperationException through GetItem when the collection holds no items.
        return this.GetItem(0).StartPoint();
    }

    internal override void Translate(PointF point)
    {
        base.Translate(point);
    }

    internal int Count()
    {
        // A single inner list is returned directly; otherwise the sizes of all lists are summed.
        if (this.dir.ᜋ() == 1)
        {
            return this.dir.ᜀ(0).Count;
        }
        int total = 0;
        for (int i = 0; i < this.dir.ᜋ(); i++)
        {
            total += this.dir.ᜀ(i).Count;
        }
        return total;
    }

    static TextLineCollection()
    {
        // The value -1 marks that no group has fixed baseY yet.
        TextLineCollection.unsetY = -1f;
    }
}
