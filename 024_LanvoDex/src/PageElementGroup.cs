/*
 * A group of page elements that reports combined layout values (location, bounds, width, spacing,
 * offset, style) derived from its members and caches them until the membership changes. AddElement
 * marks the layout dirty, and every layout getter calls UpdateLayout first whenever the flag is
 * set, so the values are rebuilt lazily on the next read. The group is its own enumerator:
 * GetEnumerator2 resets and returns the instance, so every loop over the group shares one cursor.
 * A separate cursor serves the IElementNavigator members. Text joins the members' texts, and
 * Location cannot be set.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class PageElementGroup : ElementEnumerator, IEnumerator, IElementNavigator, IEnumerable
{
    internal PageElementGroup()
    {
        elements = new ElementCollection();
    }

    internal PageElementGroup(IPageElement element)
        : this()
    {
        AddElement(element);
    }

    internal virtual void AppendGroup(PageElementGroup group)
    {
        foreach (IPageElement element in group)
        {
            AddElement(element);
        }
    }

    internal void AddElement(IPageElement element)
    {
        // When this call returns true, the element is skipped and the cached layout is kept;
        // otherwise the element is added and the layout is invalidated, so the next layout getter
        // recomputes it.
        if (elements.ᜀ(element))
        {
            return;
        }

        elements.ᜄ(element);
        InvalidateLayout();
    }

    internal override void NotifyChanged(ElementChange change)
    {
    }

    internal override void InvalidateLayout()
    {
        // The flag is set before the base call, so whatever the base does, the cached fields here
        // are rebuilt on the next layout read.
        layoutDirty = true;
        base.InvalidateLayout();
    }

    public override void Reset()
    {
        // MoveNext and Current both go through this field, so Reset must run before enumerating;
        // GetEnumerator2 calls it for every loop.
        enumerator = elements.GetEnumerator();
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    public override bool MoveNext()
    {
        return enumerator.MoveNext();
    }

    bool IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    public override IEnumerator GetEnumerator2()
    {
        // This returns the group itself, not an independent enumerator. UpdateLayout and
        // ComputeAverage loop this way, and a nested loop over the same group would restart the
        // outer loop's cursor.
        IEnumerator result = this;
        result.Reset();
        return result;
    }

    void IElementNavigator.ᜀ()
    {
        // The navigator keeps its own cursor, separate from the foreach enumerator, so navigating
        // does not disturb an enumeration in progress.
        layoutCursor = elements.ᜏ();
        layoutCursor.ᜀ();
    }

    bool IElementNavigator.ᜁ()
    {
        return layoutCursor.ᜁ();
    }

    bool IElementNavigator.ᜂ()
    {
        return layoutCursor.ᜂ();
    }

    private void UpdateLayout()
    {
        // The flag is cleared first, so a layout property read during the recalculation returns
        // the cached fields instead of running UpdateLayout again.
        layoutDirty = false;
        elements.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
        bounds = ComputeBounds();
        // The bounds field was just assigned and the flag is already false, so reading Bounds here
        // returns the new union without recursing.
        float boundsWidth = Bounds.Width;
        spacing = LayoutMetrics.ᜀ((IEnumerable)this, boundsWidth, Bounds.Height);
        width = LayoutMetrics.ᜀ((IEnumerable)this);
        offsetPoint = LayoutMetrics.ᜁ((IEnumerable)this);
        fontStyle = LayoutMetrics.ᜂ((IEnumerable)this);
        // After the loop this holds the location of the last element in enumeration order. An
        // empty group keeps the default (0,0).
        currentPosition = default(PointF);
        foreach (IPageElement element in this)
        {
            currentPosition = element.ᜇ().Location;
        }
    }

    private RectangleF ComputeBounds()
    {
        RectangleF result = default(RectangleF);
        foreach (IPageElement element in elements)
        {
            // The first element's bounds are taken as they are, so the origin of the empty
            // starting rectangle is not pulled into the union. For example, (10,10,5,5) and
            // (20,20,5,5) give (10,10,15,15).
            if (result.IsEmpty)
            {
                result = element.ᜇ().Bounds;
                continue;
            }

            result = RectangleF.Union(result, element.ᜇ().Bounds);
        }

        return result;
    }

    private string BuildText()
    {
        StringBuilder stringBuilder = new StringBuilder();
        // This is the same call with the Default dimension that UpdateLayout makes before
        // measuring. It runs on every read of Text, and the text is built in the resulting
        // collection order.
        elements.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
        foreach (IPageElement element in elements)
        {
            stringBuilder.Append(element.ᜇ().Text);
        }

        return stringBuilder.ToString();
    }

    internal override PointF Location
    {
        get
        {
            if (layoutDirty)
            {
                UpdateLayout();
            }

            return currentPosition;
        }
        set
        {
            // The location is always derived from the members, so assigning it always throws.
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ដ草屡某甇猉眀礽瑻쬫톯潱ಲൺබᐡᐥ䰡䬥摱ℊ㤎愐戒နቂ琄臆簈병ܮ둬藰㘲橢踶즸๺ᙼ⭾廀䙂壄毆뱈鑌凎矐拒,솔寖拘횚膜窞ɠ㜢䴤ꐦꐨ", 14));
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            if (layoutDirty)
            {
                UpdateLayout();
            }

            return bounds;
        }
        // Assigned values are discarded; bounds come only from ComputeBounds.
        set
        {
        }
    }

    internal override string Text
    {
        get { return BuildText(); }
    }

    internal override RectangleF DefaultBounds
    {
        get { return Rectangle.Empty; }
    }

    internal override PointF Offset
    {
        get
        {
            if (layoutDirty)
            {
                UpdateLayout();
            }

            return offsetPoint;
        }
    }

    internal override float Width
    {
        get
        {
            if (layoutDirty)
            {
                UpdateLayout();
            }

            return width;
        }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get
        {
            if (layoutDirty)
            {
                UpdateLayout();
            }

            return fontStyle;
        }
    }

    internal override float Spacing
    {
        get
        {
            if (layoutDirty)
            {
                UpdateLayout();
            }

            return spacing;
        }
    }

    internal override float ComputeAverage
    {
        get
        {
            float total = 0f;
            foreach (IPageElement element in this)
            {
                total += element.ᜇ().ComputeAverage;
            }

            // The count is checked only after the loop, and an empty group returns 0 instead of
            // dividing by zero. Member averages of 2 and 4 give 6 / 2 = 3.
            if (ElementCount == 0)
            {
                return 0f;
            }

            return total / ElementCount;
        }
    }

    public override object Current
    {
        get { return enumerator.Current; }
    }

    IPageElement IElementNavigator.ᜃ
    {
        get { return layoutCursor.ᜃ(); }
    }

    internal int ElementCount
    {
        get { return elements.ᜐ(); }
    }

    internal override bool IsReadOnly
    {
        get { return true; }
    }

    internal override bool CanModify
    {
        // Any read of this property throws.
        get { throw new InvalidOperationException("謍蔏籑粓䥕亗਑ǂ质坓怕Ԗ猘樚麜Ȟ楠쉢戤"); }
    }
}
