/*
 * Reads page-level style properties for one page context. Each getter passes that property's
 * initial value as the fallback. Fit and Marks are converted to enums, Bleed is converted to a
 * BleedValue, and FitPosition and Size are returned as stored. The margin box collection is built
 * once from the per-box contexts, while the pseudo-element getters wrap a new rule for the same
 * page context on every call.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class PageRule : StyleRule
{
    private ItemRecord _pageContext;
    private MarginBoxCollection _marginBoxProvider;

    internal PageRule(ItemRecord pageContext, Dictionary<MarginBox, ItemRecord> pageContexts)
        : base(pageContext)
    {
        _pageContext = pageContext;
        // Built once here, so GetMarginBoxes returns this same instance every time.
        _marginBoxProvider = new MarginBoxCollection(pageContexts);
    }

    public Fit GetFit()
    {
        return GetProperty<FitProperty>(PropertyType.Fit, FitProperty.CreateInitial()).GetValue().ToEnumValue();
    }

    public CssTermList GetFitPosition()
    {
        return GetProperty<FitPositionProperty>(PropertyType.FitPosition, FitPositionProperty.CreateInitial()).GetValue();
    }

    public Marks GetMarks()
    {
        return GetProperty<MarksProperty>(PropertyType.Marks, MarksProperty.CreateInitial()).GetValue().ToEnumValue();
    }

    public BleedValue GetBleed()
    {
        return GetProperty<BleedProperty>(PropertyType.Bleed, BleedProperty.CreateInitial()).GetValue().ToBleedValue();
    }

    /// <summary>
    /// Each call allocates a new wrapper and rule, so two calls never return the same object.
    /// </summary>
    public PseudoElementRule GetFirstPseudoElement()
    {
        return new PseudoElementWrapper(new StyleRule(_pageContext, new PseudoElementSelector2(PseudoElementType.First)));
    }

    public PseudoElementRule GetLeftPseudoElement()
    {
        return new PseudoElementWrapper(new StyleRule(_pageContext, new PseudoElementSelector2(PseudoElementType.Left)));
    }

    public PseudoElementRule GetRightPseudoElement()
    {
        return new PseudoElementWrapper(new StyleRule(_pageContext, new PseudoElementSelector2(PseudoElementType.Right)));
    }

    public MarginBoxCollection GetMarginBoxes()
    {
        return _marginBoxProvider;
    }

    public SizeValue GetSize()
    {
        return GetProperty<SizeProperty>(PropertyType.Size, SizeProperty.CreateInitial()).GetValue();
    }
}
