/*
 * Holds page items spread over one or more child lists in childLists and exposes them as one flat,
 * indexable sequence. Each FlowBlock passed to Add is moved vertically onto the Y of the first
 * FlowBlock added, which is kept in currentY, so the blocks share one line. Translate,
 * GetAverageSpacing, GetTotalWidth and GetMaxHeight then walk that sequence or its enumerator to
 * move or measure the whole group.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class CompositeItemList : ElementCollection
{
    internal CompositeItemList()
    {
        currentY = UnsetY;
    }

    /// <summary>
    /// Items handed in here go straight to childLists rather than through Add, so they are not
    /// aligned and currentY stays unset.
    /// </summary>
    internal CompositeItemList(ArrayList items)
    {
        currentY = UnsetY;
        childLists.aqyo(items);
    }

    internal CompositeItemList(PageItem item)
    {
        currentY = UnsetY;
        // A composite source is flattened: each of its items goes through Add one by one, so
        // FlowBlocks among them are aligned to the first FlowBlock's Y.
        CompositeItemList source = item as CompositeItemList;
        if (source != null)
        {
            int i = 0;
            while (i < source.GetItemCount())
            {
                Add(source[i]);
                i++;
            }
            return;
        }
        Add(item);
    }

    internal ElementWrapper GetLine(int index)
    {
        return new ElementWrapper(0, index, childLists);
    }

    internal override bool Add(PageItem item)
    {
        FlowBlock block = item as FlowBlock;
        if (block != null)
        {
            this.AlignToLine(block);
        }
        return base.Add(item);
    }

    private void AlignToLine(FlowBlock block)
    {
        // The first FlowBlock only sets the reference Y, and later ones keep their X and take that
        // Y. For example, a first block at (10, 50) and a second at (30, 62) leave the second at
        // (30, 50). A first block whose Y is exactly -1 leaves currentY unset, so the next block
        // becomes the reference.
        if (currentY != UnsetY)
        {
            PointF location = block.GetLocation();
            if (location.Y != currentY)
            {
                block.__n5feceb66ffc86f38d952786c(new PointF(location.X, currentY));
            }
        }
        else
        {
            this.currentY = block.GetLocation().Y;
        }
    }

    /// <summary>
    /// Shifts every item by offset, so offset (5, -2) moves an item at (10, 50) to (15, 48);
    /// currentY is left as it was.
    /// </summary>
    internal void Translate(PointF offset)
    {
        int i = 0;
        while (i < this.GetItemCount())
        {
            PointF location = this[i].GetLocation();
            this[i].__n5feceb66ffc86f38d952786c(new PointF(location.X + offset.X, location.Y + offset.Y));
            i++;
        }
    }

    internal override float GetAverageSpacing()
    {
        // For n items the result is the mean of 2n - 1 values: each item's own spacing, plus
        // GeometryHelper.amot for each of the n - 1 neighbouring pairs. Three items give three
        // spacings and two gaps, divided by 5. An empty list returns 0.
        if (GetItemCount() <= 0)
        {
            return 0f;
        }
        float num = this[GetItemCount() - 1].GetAverageSpacing();
        int num2 = 0;
        while (num2 < GetItemCount() - 1)
        {
            num += (float)GeometryHelper.amot(this[num2], this[num2 + 1]);
            num += this[num2].GetAverageSpacing();
            num2++;
        }
        return num / (2 * this.GetItemCount() - 1);
    }

    internal RectangleF GetBounds()
    {
        return base.knv();
    }

    internal PageItem this[int index]
    {
        get
        {
            if (GetChildCount() == 1)
            {
                if (index < 0 || index >= childLists.aqyo(0).Count)
                {
                    throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
                }
                return (PageItem)childLists.aqyo(0)[index];
            }
            if (GetChildCount() <= 1)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
            }
            // With several lists, the flat index is reduced by each list's count until it falls
            // inside one. With lists of 3 and 4 items, index 5 becomes index 2 of the second list,
            // and negative indexes or ones past the last list throw.
            int line = 0;
            while (line < childLists.aqyx())
            {
                if (index < 0)
                {
                    throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
                }
                if (index < childLists.aqyo(line).Count)
                {
                    return (PageItem)childLists.aqyo(line)[index];
                }
                index -= childLists.aqyo(line).Count;
                line++;
            }
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
    }

    internal override float GetTotalWidth()
    {
        float num = 0f;
        foreach (ElementWrapper element in this)
        {
            num += element.nau().GetTotalWidth();
        }
        return num;
    }

    internal int GetChildCount()
    {
        return koj();
    }

    /// <summary>
    /// Reads the first item, so an empty list throws from the indexer.
    /// </summary>
    internal override PointF GetLocation()
    {
        return this[0].GetLocation();
    }

    internal override void __n5feceb66ffc86f38d952786c(PointF location)
    {
        base.kns(location);
    }

    internal int GetItemCount()
    {
        if (childLists.aqyx() == 1)
        {
            return childLists.aqyo(0).Count;
        }

        int num = 0;
        int i = 0;
        while (i < childLists.aqyx())
        {
            num += childLists.aqyo(i).Count;
            i++;
        }
        return num;
    }

    internal float GetMaxHeight()
    {
        float num = 0f;
        IEnumerator enumerator = this.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                ElementWrapper element = (ElementWrapper)enumerator.Current;
                // Only FlowBlocks add to the maximum. For a TextBlock, the FlowBlocks among both
                // its own elements and its ChildItems are measured, one level down only, and the
                // result stays 0 when nothing qualifies.
                FlowBlock block = element.nau() as FlowBlock;
                if (block != null)
                {
                    num = Math.Max(num, block.aodh().xvt(block.__n6f4b6612125fb3a0daecd279()).Height);
                }
                else
                {
                    TextBlock textBlock = element.nau() as TextBlock;
                    if (textBlock != null)
                    {
                        foreach (ElementWrapper child in textBlock)
                        {
                            num = UpdateMaxHeight(num, child);
                        }
                        ItemList childItems = textBlock.ChildItems();
                        foreach (ElementWrapper child in childItems)
                        {
                            num = UpdateMaxHeight(num, child);
                        }
                    }
                }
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
        return num;
    }

    private static float UpdateMaxHeight(float maxHeight, ElementWrapper element)
    {
        FlowBlock block = element.nau() as FlowBlock;
        if (block != null)
        {
            SizeF size = block.aodh().xvt(block.__n6f4b6612125fb3a0daecd279());
            maxHeight = Math.Max(maxHeight, size.Height);
        }
        return maxHeight;
    }

    static CompositeItemList()
    {
        UnsetY = -1f;
    }
}
