using System;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

/// <summary>
/// Base of the page sections: tracks page size and margins and lays out page elements.
/// </summary>
internal abstract class PageSectionBase : LayoutBase
{
    const float MarginTolerance = 30f;

    private static readonly float WidthPadding = 1f;
    private static readonly float HeightPadding = 1.5f;

    bool skipLayout;

    /// <summary>
    /// Initializes a new instance of the <see cref="PageSectionBase"/> class.
    /// </summary>
    /// <param name="descriptor">The page descriptor.</param>
    internal PageSectionBase(PageDescriptor2 descriptor)
        : base(null, descriptor)
    {
    }

    #region Interface
    /// <summary>
    /// Lays out the page with the given body size and margin.
    /// </summary>
    /// <param name="bodySize">Size of the body.</param>
    /// <param name="margin">The margin.</param>
    internal void LayoutPage(SizeF bodySize, RectangleF margin)
    {
        bool marginChanged = HasMarginChanged(bodySize, margin);
        DocumentState.SetScale(0f);
        DocumentState.SetHeight(0f);
        marginChanged = true;
        AppendParagraphEnd();

        if (marginChanged
            || DocumentState.GetSource().hjm() == 0
            || HasPageSizeChanged(bodySize)
            || skipLayout)
        {
            AddPageSize(bodySize, margin, marginChanged);
        }
    }

    /// <summary>
    /// Sets whether the layout is skipped.
    /// </summary>
    /// <param name="skip">if set to <c>true</c> [skip].</param>
    internal void SkipLayout(bool skip)
    {
        skipLayout = skip;
    }

    /// <summary>
    /// Lays out the specified element.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <returns></returns>
    internal override bool TryLayout(LayoutElement element)
    {
        LayoutBuilder builder = element as LayoutBuilder;
        if (element == null)
        {
            throw new ArgumentException("" + ToString());
        }

        bool result = true;
        PageElementList elements = new PageElementList();
        result &= vnb(builder, elements);
        return result;
    }
    #endregion

    /// <summary>
    /// Adds a closing paragraph when the last paragraph of the last page does not end with a paragraph mark.
    /// </summary>
    private void AppendParagraphEnd()
    {
        if (DocumentState.GetSource().hjm() == 0)
        {
            return;
        }
        if (DocumentState.GetPages().hjm() == 0)
        {
            return;
        }

        BoundedGroup lastPage = DocumentState.GetLastPage() as BoundedGroup;
        if (lastPage == null || lastPage.hjm() == 0)
        {
            return;
        }
        if (!(lastPage[lastPage.hjm() - 1] is ParagraphElement2))
        {
            return;
        }

        ParagraphElement2 lastParagraph = (ParagraphElement2)lastPage[lastPage.hjm() - 1];
        if (lastParagraph.__n5feceb66ffc86f38d952786c().Length <= 1)
        {
            return;
        }
        if (lastParagraph.__n5feceb66ffc86f38d952786c()[lastParagraph.__n5feceb66ffc86f38d952786c().Length - 1] == '\r')
        {
            return;
        }

        BoundedGroup group = new BoundedGroup(new AttributeSet());
        group.Add(new ParagraphElement2("", SuperscriptStateEnum.Regular, new AttributeSet(), 0));
        DocumentState.GetPages().Add(group);
    }

    /// <summary>
    /// Checks whether the page size changed.
    /// </summary>
    /// <param name="bodySize">Size of the body.</param>
    /// <returns></returns>
    private bool HasPageSizeChanged(SizeF bodySize)
    {
        float width = (float)DocumentState.GetPages().hjn()[FormatAttributeEnum.Width];
        float height = (float)DocumentState.GetPages().hjn()[FormatAttributeEnum.Height];

        if (FloatComparer.ajix(width, bodySize.Width))
        {
            return !FloatComparer.ajix(height, bodySize.Height);
        }
        return true;
    }

    /// <summary>
    /// Checks whether the margin changed.
    /// </summary>
    /// <param name="bodySize">Size of the body.</param>
    /// <param name="margin">The margin.</param>
    /// <returns></returns>
    private bool HasMarginChanged(SizeF bodySize, RectangleF margin)
    {
        bool changed = false;
        if (DocumentState.GetSource().hjm() == 0)
        {
            changed = true;
        }
        else if (DocumentState.GetPages().hjn().ajkr(FormatAttributeEnum.TopMargin))
        {
            float topMargin = (float)DocumentState.GetPages().hjn()[FormatAttributeEnum.TopMargin];
            changed = !FloatComparer.ajix(topMargin, margin.Top, MarginTolerance);
            float leftMargin = (float)DocumentState.GetPages().hjn()[FormatAttributeEnum.LeftMargin];
            changed |= !FloatComparer.ajix(leftMargin, margin.Left, MarginTolerance);
        }
        else
        {
            changed = true;
        }
        return changed;
    }

    /// <summary>
    /// Adds a page size record.
    /// </summary>
    /// <param name="bodySize">Size of the body.</param>
    /// <param name="margin">The margin.</param>
    /// <param name="withMargin">if set to <c>true</c> the margins are written too.</param>
    private void AddPageSize(SizeF bodySize, RectangleF margin, bool withMargin)
    {
        AttributeSet attributes = new AttributeSet();
        attributes.ajkr(FormatAttributeEnum.Width, bodySize.Width);
        attributes.ajkr(FormatAttributeEnum.Height, bodySize.Height);

        if (withMargin)
        {
            attributes.ajkr(FormatAttributeEnum.TopMargin, AttributeValue.hjf(margin.Top, 0f));
            attributes.ajkr(FormatAttributeEnum.BottomMargin, AttributeValue.hjf(bodySize.Height - margin.Bottom, 0f));
            attributes.ajkr(FormatAttributeEnum.LeftMargin, AttributeValue.hjf(margin.Left, 0f));
            attributes.ajkr(FormatAttributeEnum.RightMargin, AttributeValue.hjf(bodySize.Width - margin.Right, 0f));
        }

        PageSizeWriter pageSize = new PageSizeWriter(attributes);
        DocumentState.GetSource().Add(pageSize);
        DocumentState.SetSlot(pageSize);
    }

    /// <summary>
    /// Applies the layout rules to the element group until nothing changes.
    /// </summary>
    /// <param name="group">The element group.</param>
    /// <param name="elements">The elements.</param>
    internal static void ProcessElements(ElementGroup2 group, PageElementList elements)
    {
        bool changed = false;
        for (int pass = 0; pass < PageLayoutRules.vmm(); pass++)
        {
            changed |= PageLayoutRules.vml(group, elements);
            changed |= Helper.ankx(group, elements);
            changed |= PageLayoutRules.vmm(group, elements);
            if (!changed)
            {
                break;
            }
            group.Normalize();
        }
    }

    /// <summary>
    /// Creates the bounds attributes of the element.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <returns></returns>
    protected AttributeSet CreatePageBounds(LayoutElement element)
    {
        AttributeSet attributes = new AttributeSet();
        attributes.ajkr(FormatAttributeEnum.Y, element.Bounds().Y);
        attributes.ajkr(FormatAttributeEnum.Height, element.Bounds().Height + element.Scale() * HeightPadding);
        attributes.ajkr(FormatAttributeEnum.X, element.Bounds().X);
        attributes.ajkr(FormatAttributeEnum.Width, Math.Max(element.Weight(), element.Bounds().Width) + element.Scale() * WidthPadding);
        return attributes;
    }

    /// <summary>
    /// Adds the element.
    /// </summary>
    /// <param name="element">The element.</param>
    protected void AddElement(PageElementBox element)
    {
        AttributeSet bounds = CreatePageBounds(element);
        DocumentState.GetSlot().Add(new LayoutEntry(element, false, true, element.IsMarked(), bounds));
        DocumentState.SetScale(element.Bounds().Bottom);
    }
}
