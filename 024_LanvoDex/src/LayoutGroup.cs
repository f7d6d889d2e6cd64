/// <summary>
/// Holds page elements in the segments of hvn and exposes them through one flat index that runs
/// across all segments, so GetItem and GetTotalCount must agree on segment order. Adding a
/// ContentGroup through AddElement lines its Y up with the Y of the first ContentGroup added, which
/// is kept in baselineY. Translate moves every item by an offset. AverageHeight blends item heights
/// with the gaps between neighbours. GetMaxHeight takes the tallest measured ContentGroup text,
/// looking one level into TextElements.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class LayoutGroup : ElementGroup
{
    /// <summary>
    /// Sentinel for "no baseline yet", set to -1 in the static constructor; a group whose Y is this
    /// value is compared against it like any other.
    /// </summary>
    private static float unsetBaseline;

    /// <summary>
    /// Y of the first ContentGroup passed to AddElement; later ContentGroups are moved to this Y.
    /// </summary>
    private float baselineY;

    internal LayoutGroup()
    {
        this.baselineY = unsetBaseline;
    }

    internal LayoutGroup(System.Collections.ArrayList elements)
    {
        this.baselineY = unsetBaseline;
        // The list goes straight into hvn without AddElement, so no baseline alignment is applied
        // to these elements.
        this.hvn.ᜀ(elements);
    }

    internal LayoutGroup(spr⃚ element)
    {
        this.baselineY = unsetBaseline;
        // A LayoutGroup argument is flattened item by item in flat-index order, and each item goes
        // through AddElement so its ContentGroups are aligned.
        LayoutGroup group = element as LayoutGroup;
        if (group != null)
        {
            for (int i = 0; i < group.GetTotalCount(); i++)
            {
                this.AddElement(group.GetItem(i));
            }
        }
        else
        {
            this.AddElement(element);
        }
    }

    internal IPageElement CreateRunAt(int index)
    {
        return new IPageElement(0, index, this.hvn);
    }

    internal override bool AddElement(spr⃚ element)
    {
        // Alignment runs before base.AddElement, so the element is already repositioned when it is
        // stored.
        ContentGroup contentGroup = element as ContentGroup;
        if (contentGroup != null)
        {
            this.AlignToBaseline(contentGroup);
        }
        return base.AddElement(element);
    }

    private void AlignToBaseline(ContentGroup contentGroup)
    {
        // The first ContentGroup fixes the baseline and is itself never moved.
        if (this.baselineY == LayoutGroup.unsetBaseline)
        {
            this.baselineY = contentGroup.IsFinished().Y;
            return;
        }
        System.Drawing.PointF position = contentGroup.IsFinished();
        // Only Y changes; for example, with baseline 100 a group at (20, 95) is re-anchored at
        // (20, 100).
        if (position.Y != this.baselineY)
        {
            contentGroup.SetAnchor(new System.Drawing.PointF(position.X, this.baselineY));
        }
    }

    internal void Translate(System.Drawing.PointF offset)
    {
        // Each item's anchor is its current IsFinished() position plus the offset; an empty group
        // changes nothing.
        for (int i = 0; i < this.GetTotalCount(); i++)
        {
            System.Drawing.PointF position = this.GetItem(i).IsFinished();
            this.GetItem(i).SetAnchor(new System.Drawing.PointF(position.X + offset.X, position.Y + offset.Y));
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float AverageHeight()
    {
        float num;
        // Result is (sum of n item heights plus the n-1 ttw values between neighbours) / (2n-1);
        // for example, heights 10, 12, 14 and ttw values 2 and 4 give (14 + 2 + 10 + 4 + 12) / 5 =
        // 8.4.
        if (this.GetTotalCount() > 0)
        {
            num = this.GetItem(this.GetTotalCount() - 1).AverageHeight();
        }
        else
        {
            num = 0f;
        }
        for (int i = 0; i < this.GetTotalCount() - 1; i++)
        {
            num += (float)GeometryHelper2.ttw(this.GetItem(i), this.GetItem(i + 1));
            num += this.GetItem(i).AverageHeight();
        }
        // An empty group returns 0 here instead of dividing by 2*0-1 = -1.
        if (this.GetTotalCount() <= 0)
        {
            return 0f;
        }
        return num / (float)(2 * this.GetTotalCount() - 1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.RectangleF State()
    {
        return base.State();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal spr⃚ GetItem(int index)
    {
        // With one segment the index is used directly; with several, each segment's Count is
        // subtracted until the index fits. For example, segments of 3 and 2 map index 4 to item 1
        // of the second. Negative or too-large indexes throw InvalidOperationException.
        if (this.GetSegmentCount() == 1)
        {
            if (index < 0 || index >= this.hvn.ᜀ(0).Count)
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
            }
            return (spr⃚)this.hvn.ᜀ(0)[index];
        }
        if (this.GetSegmentCount() > 1)
        {
            for (int row = 0; row < this.hvn.ᜋ(); row++)
            {
                if (index < 0)
                {
                    throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
                }
                if (index < this.hvn.ᜀ(row).Count)
                {
                    return (spr⃚)this.hvn.ᜀ(row)[index];
                }
                index -= this.hvn.ᜀ(row).Count;
            }
        }
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float MaxWidth()
    {
        // Adds up MaxWidth of the object returned by each enumerated element's ᜇ(), so the result
        // is a sum, not a maximum.
        float num = 0f;
        foreach (IPageElement element in this)
        {
            num += element.ᜇ().MaxWidth();
        }
        return num;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetSegmentCount()
    {
        if (this.RowCount() > 1)
        {
            return this.RowCount();
        }
        return this.RowCount();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF IsFinished()
    {
        // Position of the first item; an empty group throws from GetItem.
        return this.GetItem(0).IsFinished();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetAnchor(System.Drawing.PointF anchor)
    {
        base.SetAnchor(anchor);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetTotalCount()
    {
        // Single-segment shortcut; otherwise segment counts are summed, giving 0 when there are no
        // segments.
        if (this.hvn.ᜋ() == 1)
        {
            return this.hvn.ᜀ(0).Count;
        }
        int num = 0;
        for (int i = 0; i < this.hvn.ᜋ(); i++)
        {
            num += this.hvn.ᜀ(i).Count;
        }
        return num;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float GetMaxHeight()
    {
        // Starts at 0, so an empty group or one without ContentGroups returns 0; only
        // ContentGroups, directly or as children of a TextElement, are measured.
        float num = 0f;
        foreach (IPageElement element in this)
        {
            ContentGroup contentGroup = element.ᜇ() as ContentGroup;
            if (contentGroup != null)
            {
                num = System.Math.Max(num, contentGroup.ᜁ().ᜃ(contentGroup.Text()).Height);
                continue;
            }
            TextElement textElement = element.ᜇ() as TextElement;
            if (textElement != null)
            {
                PageElementList elements = textElement.GetElements();
                // Both the TextElement's GetElements() list and its own enumeration are scanned,
                // but nothing deeper.
                foreach (IPageElement child in elements)
                {
                    num = LayoutGroup.MaxContentHeight(num, child);
                }
                foreach (IPageElement child in textElement)
                {
                    num = LayoutGroup.MaxContentHeight(num, child);
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Returns the larger of height and the element's measured ContentGroup text height; any other
    /// element type leaves height unchanged.
    /// </summary>
    private static float MaxContentHeight(float height, IPageElement element)
    {
        ContentGroup contentGroup = element.ᜇ() as ContentGroup;
        if (contentGroup != null)
        {
            height = System.Math.Max(height, contentGroup.ᜁ().ᜃ(contentGroup.Text()).Height);
        }
        return height;
    }

    static LayoutGroup()
    {
        LayoutGroup.unsetBaseline = -1f;
    }
}
