/*
 * Groups page items into visual lines and derives vertical spacing figures from the Y positions of
 * its children. Add is the entry point for every item type: text blocks and object runs that
 * overlap the group heavily are merged into an existing text block on the same baseline, while
 * nested groups, flow blocks and collections are flattened and re-added one element at a time.
 * GetXDifferences supplies the gaps between consecutive children's Y positions, and AverageSpacing
 * and ContentHeight reduce those gaps to single figures. GetSpacingIndex maps a child back to its
 * gap in that list, so a one-line group can borrow its spacing from its parent.
 */
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;
using System.Drawing;

partial class ElementGroup : ElementCollection
{
    internal override void Accept(IElementVisitor A_0)
    {
        // Children are visited first and this group's bounds are written after them, so a visitor
        // sees the content before the enclosing rectangle.
        base.VisitChildren(A_0);
        ElementWriter.WriteBounds(A_0, this.Bounds(), ElementWriter.BoundsTag);
    }

    internal override bool Add(PageItem A_0)
    {
        if (A_0 is TextBlock || A_0 is ObjectRun)
        {
            // Overlap is tested in both directions, so a small item mostly inside the group, or a
            // group mostly inside a large item, both count once either ratio reaches 0.75.
            if (GeometryHelper.OverlapRatio(A_0, this) >= MinOverlap || GeometryHelper.OverlapRatio(this, A_0) >= MinOverlap)
            {
                bool result = false;
                foreach (ElementWrapper wrapper in this)
                {
                    PointF location = wrapper.GetElement().Location();
                    // A child takes the item only when both its location Y and its bounds top lie
                    // close to the item's, and only if that child is a TextBlock; the first such
                    // child wins.
                    if (GeometryHelper.AreClose(location.Y, A_0.Location().Y))
                    {
                        RectangleF rect = wrapper.GetElement().Bounds();
                        if (GeometryHelper.AreClose(rect.Y, A_0.Bounds().Y, 1.5) && wrapper.GetElement() is TextBlock)
                        {
                            ((TextBlock)wrapper.GetElement()).Add(A_0);
                            result = true;
                            break;
                        }
                    }
                }
                // No matching line was found, so the item becomes a new child; items that do not
                // overlap enough are appended in the same way, and both paths return true.
                if (!result)
                {
                    base.Add(A_0);
                }
            }
            else
            {
                base.Add(A_0);
            }
            return true;
        }
        ElementGroup group = A_0 as ElementGroup;
        if (group != null)
        {
            foreach (ElementWrapper wrapper in group)
            {
                this.Add(wrapper.GetElement());
            }
            return true;
        }
        FlowBlock block = A_0 as FlowBlock;
        if (block != null)
        {
            // The flow block is wrapped and re-added, so it goes through the TextBlock
            // line-merging branch above.
            TextBlock value = new TextBlock(block);
            this.Add(value);
            return true;
        }
        ElementCollection collection = A_0 as ElementCollection;
        if (collection != null)
        {
            foreach (ElementWrapper wrapper in collection)
            {
                this.Add(wrapper.GetElement());
            }
            return true;
        }
        // False tells the caller that the item's type is not one this group can absorb.
        return false;
    }

    internal override void AddRange(ArrayList A_0)
    {
        IEnumerator enumerator = A_0.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Each entry is cast to PageItem, so an entry of any other type throws
            // InvalidCastException.
            this.Add((PageItem)enumerator.Current);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float AverageSpacing()
    {
        double num;
        // With more than two children the average Y gap is divided by Margin; for example, gaps 12
        // and 12 with a margin of 4 give 3. Two or fewer children give 0.
        if (this.GetCount() > 2)
        {
            num = MathHelper.Average(this.GetXDifferences());
            num /= (double)this.Margin();
        }
        else
        {
            num = 0.0;
        }
        return (float)num;
    }

    internal ArrayList GetSpacings(int A_0, int A_1)
    {
        // A_1 is an exclusive end index; for A_0 = 1 and A_1 = 4 the result holds two gaps, item 2
        // minus item 1 and item 3 minus item 2.
        if (A_0 < 0 || A_1 > this.GetCount())
        {
            throw new ArgumentException("" + this.ToString());
        }
        ArrayList arrayList = new ArrayList();
        int num = A_1 - A_0 - 1;
        int num2 = 0;
        while (num2 < num)
        {
            PointF pointF = this.GetItem(num2 + A_0 + 1).GetLocation();
            double value = pointF.Y - this.GetItem(num2 + A_0).GetLocation().Y;
            arrayList.Add(value);
            num2++;
        }
        return arrayList;
    }

    /// <summary>
    /// Despite the name, the list holds Y gaps; children at Y 10, 22 and 35 give [12, 13], and
    /// fewer than two children give an empty list.
    /// </summary>
    internal ArrayList GetXDifferences()
    {
        ArrayList arrayList = new ArrayList();
        if (this.GetCount() > 1)
        {
            double num = (double)this.GetItem(0).GetLocation().Y;
            for (int i = 1; i < this.GetCount(); i++)
            {
                double value = (double)this.GetItem(i).GetLocation().Y - num;
                arrayList.Add(value);
                num = (double)this.GetItem(i).GetLocation().Y;
            }
        }
        return arrayList;
    }

    internal int GetSpacingIndex(PageItem A_0)
    {
        for (int i = 1; i < this.GetCount(); i++)
        {
            // Y values are compared exactly, and the returned i - 1 indexes the gap in
            // GetXDifferences that ends at this child.
            if ((double)this.GetItem(i).GetLocation().Y == A_0.Location().Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float ContentHeight()
    {
        double num = 0.0;
        if (this.GetCount() > 1)
        {
            // The average gap is rounded to the nearest half and then truncated at return: gaps 12
            // and 13 average 12.5, which stays 12.5 after rounding and returns 12.
            num = MathHelper.Average(this.GetXDifferences());
            num *= 2.0;
            num = Math.Round(num);
            num /= 2.0;
        }
        else if (this.GetParent() != null)
        {
            ElementGroup parent = this.GetParent() as ElementGroup;
            if (parent != null)
            {
                ArrayList list = parent.GetXDifferences();
                int index = parent.GetSpacingIndex(this);
                if (index > -1)
                {
                    num = (double)list[index];
                }
                else
                {
                    num = (double)parent.ContentHeight();
                }
                // A borrowed gap under 6 that is more than 1 smaller than the group's own height
                // is replaced by that height, so a tall single line keeps its height.
                if (num < 6.0 && (double)this.Bounds().Height - num > 1.0)
                {
                    num = (double)this.Bounds().Height;
                }
            }
        }
        if (num == 0.0)
        {
            // With no usable gap, a single child's inner items set the height: object runs count
            // at least 1, and any other item counts its height plus 0.5.
            if (this.GetCount() == 1)
            {
                int num2 = 0;
                while (num2 < this.GetItem(0).GetItemCount())
                {
                    ObjectRun run = this.GetItem(0).GetItem(num2) as ObjectRun;
                    if (run != null)
                    {
                        num = Math.Max(num, 1.0);
                    }
                    else
                    {
                        num = Math.Max(num, (double)this.GetItem(0).GetItem(num2).Bounds().Height + 0.5);
                    }
                    num2++;
                }
            }
            if (num == 0.0)
            {
                // 12 is the fallback when nothing else gives a height, including an empty group
                // with no parent.
                num = 12.0;
            }
        }
        // Negative spacing, possible when later children sit above earlier ones, is clamped to 0.
        if (num < 0.0)
        {
            return 0f;
        }
        return (float)((int)num);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal HorizontalAlignmentEnum Alignment()
    {
        return this.DefaultAlignment();
    }

    private HorizontalAlignmentEnum DefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    internal float FirstElementSpacing()
    {
        if (this.GetCount() == 0)
        {
            return 0f;
        }
        // Only the first child is used; an empty group reports 0.
        CompositeItemList list = this.GetItem(0);
        return list.GetMaxHeight();
    }

    static ElementGroup()
    {
        // Add uses MinOverlap as the threshold for both overlap ratios.
        MinOverlap = 0.75f;
        LineTolerance = 1.5f;
    }
}
