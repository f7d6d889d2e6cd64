/*
 * Builds a layout from page elements: nested layouts and containers are flattened into their
 * leaves, bare text elements are wrapped as styled text blocks, and a block is merged into an
 * existing styled text child when the two overlap strongly and sit at the same vertical position.
 * VisitAll passes a list through VisitElement in list order. The spacing members measure Y
 * differences between consecutive children, so their results depend on child order. From those
 * differences come an average spacing relative to font size and a preferred line height, which
 * falls back to the owning layout's spacing, the first child's contents, or a default of 12.
 */
using System;
using System.Collections;
using System.Drawing;

class DocumentElementLayout : ContainerElement
{
    #region

    internal override void Render(ElementVisitor visitor)
    {
        base.Render(visitor);
        // The outline is drawn after the base content, so it appears on top of it.
        Painter.DrawBounds(visitor, this.Bounds, Painter.LayoutPen);
    }

    #endregion

    #region 

    /// <summary>
    /// Threshold for FloatMath.OverlapRatio, tested in both directions, so it is enough for either
    /// element to be mostly covered by the other.
    /// </summary>
    static float fixmargin = 0.75F;

    #region 

    internal override bool VisitElement(PageElement element)
    {
        if (element is StyledTextBlock || element is ElementEnumerator)
        {
            if (FloatMath.OverlapRatio(element, this) >= fixmargin || FloatMath.OverlapRatio(this, element) >= fixmargin)
            {
                bool merged = false;
                // Only the first child that passes all three checks absorbs the element; otherwise
                // it goes to the base container.
                foreach (IElementHolder holder in this)
                {
                    PointF location = holder.Element.Location;
                    if (!FloatMath.NearlyEqual(location.Y, element.Location.Y))
                    {
                        continue;
                    }
                    RectangleF bounds = holder.Element.Bounds;
                    // Location Y is compared with the default tolerance, and bounds Y with a
                    // looser tolerance of 1.5.
                    if (!FloatMath.NearlyEqual(bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }
                    if (!(holder.Element is StyledTextBlock))
                    {
                        continue;
                    }
                    ((ContainerElement)holder.Element).VisitElement(element);
                    merged = true;
                    break;
                }

                if (!merged)
                {
                    base.VisitElement(element);
                }
            }
            else
            {
                base.VisitElement(element);
            }
            return true;
        }

        // Nested layouts are flattened: each child is visited one by one rather than the layout
        // being kept as a single child.
        DocumentElementLayout layout = element as DocumentElementLayout;
        if (layout != null)
        {
            foreach (IElementHolder holder in layout)
            {
                VisitElement(holder.Element);
            }
            return true;
        }

        TextElement textElement = element as TextElement;
        if (textElement != null)
        {
            // A bare text element is wrapped first, so it re-enters the StyledTextBlock branch and
            // can be merged like any other block.
            StyledTextBlock block = new StyledTextBlock(textElement);
            VisitElement(block);
            return true;
        }

        ContainerElement container = element as ContainerElement;
        if (container != null)
        {
            foreach (IElementHolder holder in container)
            {
                VisitElement(holder.Element);
            }
            return true;
        }

        // Any other element type is not taken, and false is returned.
        return false;
    }

    internal override void VisitAll(ArrayList elements)
    {
        // Every entry must be a PageElement, because the foreach cast throws on anything else.
        foreach (PageElement element in elements)
        {
            VisitElement(element);
        }
    }

    #endregion

    #region Set Feature Size

    internal float AverageSpacing
    {
        get
        {
            double spacing;
            if (this.Count > 2)
            {
                // Example: children at Y 10, 22, 34 give deltas 12 and 12, and with FontSize 12
                // the result is 1.0.
                spacing = Statistics.Mean(GetDeltas());
                spacing = spacing / this.FontSize;
            }
            else
            {
                spacing = 0;
            }
            return (float)spacing;
        }
    }

    internal ArrayList GetWindowDifferences(int start, int end)
    {
        if (start < 0 || end > this.Count)
        {
            throw new ArgumentException("Invalid range: " + ToString());
        }

        ArrayList spaceSizeList = new ArrayList();
        // Returns the Y differences between consecutive children in [start, end). For example,
        // start 1 and end 4 give two values: child 2 minus child 1, and child 3 minus child 1. A
        // window of one child or fewer gives an empty list.
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            PointF pf = this.GetChild(i + start + 1).Location;
            PointF pfOld = this.GetChild(i + start).Location;
            double spaceSize = pf.Y - pfOld.Y;
            spaceSizeList.Add(spaceSize);
        }
        return spaceSizeList;
    }

    internal ArrayList GetDeltas()
    {
        ArrayList spaceSizeList = new ArrayList();
        if (this.Count > 1)
        {
            double pos = this.GetChild(0).Location.Y;
            for (int i = 1; i < this.Count; i++)
            {
                double cur = this.GetChild(i).Location.Y;
                double space = cur - pos;
                spaceSizeList.Add(space);
                pos = cur;
            }
        }
        return spaceSizeList;
    }

    internal int FindIndexOf(PageElement element)
    {
        PointF position;
        // Starts at 1 and returns i - 1, the GetDeltas index of the gap above the matching child;
        // child 0 is never matched, and Y is compared exactly.
        for (int i = 1; i < this.Count; i++)
        {
            position = this.GetChild(i).Location;
            if (position.Y == element.Location.Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float PreferredHeight
    {
        get
        {
            double height = 0;
            if (this.Count > 1)
            {
                // Rounds the mean to the nearest 0.5 using banker's rounding: a mean of 12.3 gives
                // 24.6, which rounds to 25 and then halves to 12.5. The final int cast then
                // truncates this to 12.
                height = Statistics.Mean(GetDeltas());
                height = height * 2;
                height = Math.Round(height);
                height = height / 2;
            }
            else if (this.Owner != null)
            {
                // With one child or fewer, the spacing above this layout in its owner is used, or
                // the owner's own preferred height if this layout is not found there.
                DocumentElementLayout owner = this.Owner as DocumentElementLayout;
                if (owner != null)
                {
                    ArrayList deltas = owner.GetDeltas();
                    int index = owner.FindIndexOf(this);
                    if (index > -1)
                    {
                        height = (double)deltas[index];
                    }
                    else
                    {
                        height = owner.PreferredHeight;
                    }

                    // A very small spacing is replaced by the layout's own height when that height
                    // is more than 1 larger.
                    if (height < 6 && this.Bounds.Height - height > 1)
                    {
                        height = this.Bounds.Height;
                    }
                }
            }

            if (height == 0 && this.Count == 1)
            {
                for (int i = 0; i < this.GetChild(0).ChildCount; i++)
                {
                    // Enumerator children count as height 1, and other children count as their
                    // bounds height plus 0.5.
                    if (this.GetChild(0).GetChild(i) is ElementEnumerator)
                    {
                        height = Math.Max(height, 1);
                    }
                    else
                    {
                        height = Math.Max(height, this.GetChild(0).GetChild(i).Bounds.Height + 0.5);
                    }
                }
            }

            if (height == 0)
            {
                height = 12;
            }
            if (height < 0)
            {
                return 0;
            }
            return (int)height;
        }
    }

    #endregion

    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment
    {
        get
        {
            // The alignment is always Left, whatever the children are.
            return GetAlignmentTypeInternal();
        }
    }

    LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum GetAlignmentTypeInternal()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }

    #endregion
}
