/*
 * Groups page elements so that a set can be measured and read as one element. Add appends an
 * element only when elements.ᜀ returns false, then marks the group dirty. Location, Bounds,
 * Anchor, Width, Style and Spacing each run Measure first when the group is dirty and then return
 * cached values. Text and AverageHeight are computed on every call. The group also enumerates its
 * own list, and acts as a cursor by forwarding to one taken from that list.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.Field;
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class ElementCollection : Element, IEnumerator, IElementCursor, IEnumerable
{
    internal ElementCollection()
    {
        this.elements = new ElementList();
    }

    internal ElementCollection(spr᪲ A_0) : this()
    {
        this.Add(A_0);
    }

    internal virtual void AddRange(ElementCollection A_0)
    {
        foreach (spr᪲ spr in A_0)
        {
            this.Add(spr);
        }
    }

    internal void Add(spr᪲ A_0)
    {
        if (!this.elements.ᜀ(A_0))
        {
            this.elements.ᜄ(A_0);
            this.Invalidate();
        }
    }

    internal override void Accept(sprḼ A_0)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF Location()
    {
        if (this.isDirty)
        {
            this.Measure();
        }
        return this.currentLocation;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void AnchorPoint(PointF A_0)
    {
        // Moving a group is refused; callers must move each child element instead.
        throw new InvalidOperationException("Cannot set location of a group of elements, set location of underlying elements.");
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF Bounds()
    {
        if (this.isDirty)
        {
            this.Measure();
        }
        return this.contentBounds;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string Text()
    {
        return this.BuildText();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF Anchor()
    {
        if (this.isDirty)
        {
            this.Measure();
        }
        return this.anchorPoint;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Width()
    {
        if (this.isDirty)
        {
            this.Measure();
        }
        return this.measuredWidth;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        if (this.isDirty)
        {
            this.Measure();
        }
        return this.fontStyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Spacing()
    {
        if (this.isDirty)
        {
            this.Measure();
        }
        return this.lineSpacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float AverageHeight()
    {
        // An empty group returns 0 here, so the division below never divides by zero.
        if (this.Count() == 0)
        {
            return 0f;
        }
        // For child heights of 10 and 14, this gives (10 + 14) / 2 = 12.
        float num = 0f;
        foreach (spr᪲ spr in this)
        {
            num += spr.ᜇ().AverageHeight();
        }
        return (num / ((float) this.Count()));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object Current()
    {
        // Reset or GetEnumerator2 must run first, because this field stays unset until then.
        return this.enumerator.Current;
    }

    [System.Runtime.CompilerServices.SpecialName]
    spr᪲ IElementCursor.ᜃ()
    {
        // IElementCursor.ᜀ must run first, since it creates the cursor this call forwards to.
        return this.cursor.ᜃ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Count()
    {
        return this.elements.ᜐ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsVisible()
    {
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsSealed()
    {
        throw new InvalidOperationException("Response method cannot be called on group of elements.");
    }

    private void Measure()
    {
        // The flag is cleared first because Bounds() is called below, and it would call Measure
        // again while the flag was still set.
        this.isDirty = false;
        this.elements.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
        // contentBounds is assigned before the lines below read Bounds(), so they see the new
        // rectangle.
        this.contentBounds = this.ComputeBounds();
        this.lineSpacing = ContainerElement.ᜀ(this, this.Bounds().Width, this.Bounds().Height);
        this.measuredWidth = ContainerElement.ᜀ(this);
        this.anchorPoint = ContainerElement.ᜁ(this);
        this.fontStyle = ContainerElement.ᜂ(this);
        // Only the last element visited sets this value. An empty group keeps (0, 0).
        this.currentLocation = new PointF();
        foreach (spr᪲ spr in this)
        {
            this.currentLocation = spr.ᜇ().Location();
        }
    }

    private RectangleF ComputeBounds()
    {
        RectangleF empty = RectangleF.Empty;
        foreach (spr᪲ spr in this.elements)
        {
            // While the running rectangle is still empty, the next element's bounds replace it
            // rather than being unioned.
            if (empty.IsEmpty)
            {
                empty = spr.ᜇ().Bounds();
            }
            else
            {
                // For example, (0,0,10,5) united with (20,0,5,5) gives (0,0,25,5).
                empty = RectangleF.Union(empty, spr.ᜇ().Bounds());
            }
        }
        return empty;
    }

    private string BuildText()
    {
        StringBuilder builder = new StringBuilder();
        // The same elements.ᜀ call that Measure makes runs before the children's texts are joined.
        // Texts are joined with no separator, so an empty group yields an empty string.
        this.elements.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
        foreach (spr᪲ spr in this.elements)
        {
            builder.Append(spr.ᜇ().Text());
        }
        return builder.ToString();
    }

    internal override void Invalidate()
    {
        // Setting the flag here makes the next read of a cached property measure the group again.
        this.isDirty = true;
        base.Invalidate();
    }

    public override void Reset()
    {
        this.enumerator = this.elements.GetEnumerator();
    }

    void IEnumerator.Reset()
    {
        this.Reset();
    }

    public override bool MoveNext()
    {
        return this.enumerator.MoveNext();
    }

    bool IEnumerator.MoveNext()
    {
        return this.MoveNext();
    }

    public override IEnumerator GetEnumerator2()
    {
        // The group itself is returned as its enumerator, so each call restarts the one shared
        // enumeration.
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    void IElementCursor.ᜀ()
    {
        // A fresh cursor is taken from the list on each call, and the other cursor members forward
        // to it.
        this.cursor = this.elements.ᜏ();
        this.cursor.ᜀ();
    }

    bool IElementCursor.ᜁ()
    {
        return this.cursor.ᜁ();
    }

    bool IElementCursor.ᜂ()
    {
        return this.cursor.ᜂ();
    }
}
