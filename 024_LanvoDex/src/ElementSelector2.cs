/*
 * Matches an element only when three checks pass in order: its tag name is in the registry's
 * element-name set, it has a fixed property, and that property equals a fixed value; the first
 * failed check returns false.
 */
using LanvoDex.Actions;

/// <summary>
/// Selector that matches known elements by a property value.
/// </summary>
internal class ElementSelector2 : ActionFilter
{
    public ElementSelector2(CssToken2 token) : base(token)
    {
    }

    internal override bool MatchesSelector(ActionContext context)
    {
        ContextObject element = context.Element;
        if (!SelectorRegistry.Instance.ElementNames.Contains(element.TagName))
        {
            return false;
        }

        if (!StyleSelector.HasProperty(element, PdfNamedAction.b("", 6)))
        {
            return false;
        }

        return StyleSelector.PropertyEquals(element, PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
    }
}
