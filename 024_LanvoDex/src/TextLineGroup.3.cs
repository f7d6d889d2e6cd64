/*
 * Groups text lines into a block and measures the vertical spacing between them. Add sends every
 * incoming element through one routing step: text lines and text elements merge into an existing
 * line with the same baseline and top, or become new items. Nested groups are flattened
 * recursively, and fragments are wrapped in new lines. GetRowHeights and FindMatchIndex supply the
 * row gaps that AverageGap and PreferredHeight use, and PreferredHeight may read the parent
 * group's gaps.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

/// <summary>
/// 表示行组，一个行组由数个文本行组成
/// </summary>
internal partial class TextLineGroup : ElementGroup
{
    public TextLineGroup()
    {
    }

    static TextLineGroup()
    {
        // MinRatio is the overlap threshold that Add uses to decide whether merging is even
        // attempted.
        MinRatio = 0.75f;
        MaxRatio = 1.5f;
    }

    internal override void Accept(BackgroundItem background)
    {
        base.Accept(background);
        // The background is laid out over this group's own Bounds only after the base class has
        // accepted it.
        BackgroundLayout.Apply(background, Bounds, BackgroundLayout.DefaultMargin);
    }

    /// <summary>
    /// 添加元素：与已有文本行基线相同的元素并入该行，组中的元素逐个添加
    /// </summary>
    internal override bool Add(PageElement element)
    {
        if (element is TextLine || element is TextElement)
        {
            // When neither overlap ratio reaches MinRatio, the element is stored as a separate
            // item and no merge is tried.
            if (FloatHelper.OverlapRatio(element, this) < MinRatio && FloatHelper.OverlapRatio(this, element) < MinRatio)
            {
                base.Add(element);
                return true;
            }
            bool merged = false;
            foreach (ContentItem item in this)
            {
                PointF origin = item.Element.Origin;
                // A merge target must share the element's origin Y within the default tolerance
                // and its top edge within 1.5. It must also be a TextLine, and only the first
                // match found receives the element.
                if (!FloatHelper.AreClose(origin.Y, element.Origin.Y))
                    continue;
                RectangleF bounds = item.Element.Bounds;
                if (!FloatHelper.AreClose(bounds.Y, element.Bounds.Y, 1.5))
                    continue;
                if (!(item.Element is TextLine))
                    continue;
                ((ElementGroup)(TextLine)item.Element).Add(element);
                merged = true;
                break;
            }
            if (!merged)
                base.Add(element);
            return true;
        }

        // Each child is added again through Add, so its lines still go through the merge check.
        // This branch comes before the generic ElementGroup branch below.
        TextLineGroup lineGroup = element as TextLineGroup;
        if (lineGroup != null)
        {
            foreach (ContentItem item in lineGroup)
            {
                Add(item.Element);
            }
            return true;
        }

        TextFragment fragment = element as TextFragment;
        if (fragment != null)
        {
            // The new line re-enters Add and is handled by the TextLine branch.
            TextLine line = new TextLine(fragment);
            Add((PageElement)line);
            return true;
        }

        ElementGroup group = element as ElementGroup;
        if (group != null)
        {
            foreach (ContentItem item in group)
            {
                Add(item.Element);
            }
            return true;
        }
        // Returning false tells the caller that the element type was not accepted.
        return false;
    }

    internal override void AddRange(ArrayList elements)
    {
        foreach (PageElement element in elements)
        {
            Add(element);
        }
    }

    internal float AverageGap
    {
        get
        {
            double d;
            // Origin Ys of 0, 12 and 24 give gaps [12, 12], an average of 12 and, with Width 100,
            // a result of 0.12. Two or fewer items give 0.
            if (Count > 2)
            {
                d = Statistics.Average(GetRowHeights());
                d /= Width;
            }
            else
                d = 0;
            return (float)d;
        }
    }

    internal ArrayList ComputeGapSizes(int start, int end)
    {
        // Yields end-start-1 gaps between neighbours in [start, end); for example, start 1 and end
        // 4 give the gaps 1→2 and 2→3.
        if (start < 0 || end > Count)
            throw new ArgumentException("Distance parameter cannot be less than zero." + ToString());

        ArrayList b = new ArrayList();
        int gapCount = end - start - 1;
        for (int i = 0; i < gapCount; ++i)
        {
            PointF pointF = ElementAt(i + start + 1).Origin;
            float y = pointF.Y;
            pointF = ElementAt(i + start).Origin;
            double d = y - pointF.Y;
            b.Add(d);
        }
        return b;
    }

    internal ArrayList GetRowHeights()
    {
        ArrayList arrayList = new ArrayList();
        // Produces Count-1 signed differences of origin Y, and an empty list for zero or one
        // element.
        if (Count > 1)
        {
            double previous = ElementAt(0).Origin.Y;
            for (int i = 1; i < Count; i++)
            {
                double current = ElementAt(i).Origin.Y;
                double gap = current - previous;
                arrayList.Add(gap);
                previous = current;
            }
        }
        return arrayList;
    }

    internal int FindMatchIndex(PageElement element)
    {
        // Returns i-1, the GetRowHeights index of the gap that ends at the row whose origin Y
        // exactly equals the element's. It returns -1 when no row from index 1 on matches.
        for (int i = 1; i < Count; ++i)
        {
            PointF pointF = ElementAt(i).Origin;
            float y = pointF.Y;
            pointF = element.Origin;
            if (y != pointF.Y)
                continue;
            return i - 1;
        }
        return -1;
    }

    internal float PreferredHeight
    {
        get
        {
            double d = 0.0;
            if (Count > 1)
            {
                // Rounds the average gap to the nearest half before truncation: 12.3 → 24.6 → 25 →
                // 12.5, and 12 is returned.
                d = Statistics.Average(GetRowHeights());
                d *= 2d;
                d = Math.Round(d);
                d /= 2d;
            }
            else if (Parent != null)
            {
                // A single-line group nested in another TextLineGroup takes the parent's gap for
                // its row, or the parent's PreferredHeight when no row matches.
                TextLineGroup row = Parent as TextLineGroup;
                if (row != null)
                {
                    ArrayList heights = row.GetRowHeights();
                    int index = row.FindMatchIndex((PageElement)this);
                    if (index <= -1)
                        d = row.PreferredHeight;
                    else
                        d = (double)heights[index];
                    // A gap below 6 is replaced by the group's own height when that height exceeds
                    // the gap by more than 1.
                    if (d < 6d && Bounds.Height - d > 1d)
                        d = Bounds.Height;
                }
            }

            if (d == 0d)
            {
                // Fallback: text elements count as at least 1, other children as their height plus
                // 0.5, taking the maximum. The final default is 12.
                if (Count == 1)
                {
                    for (int i = 0; i < ElementAt(0).ElementCount; i++)
                    {
                        if (ElementAt(0).ElementAt(i) is TextElement)
                            d = Math.Max(d, 1d);
                        else
                            d = Math.Max(d, ElementAt(0).ElementAt(i).Bounds.Height + 0.5);
                    }
                }
                if (d == 0d)
                    d = 12d;
            }

            // Negative gaps, from origins that decrease, clamp to 0, and the value is truncated to
            // an int.
            if (d < 0d)
                return 0;
            return (int)d;
        }
    }

    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return ResolveAlignment();
        }
    }

    /// <summary>
    /// The alignment is always Left.
    /// </summary>
    private HorizontalAlignmentEnum ResolveAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }
}
