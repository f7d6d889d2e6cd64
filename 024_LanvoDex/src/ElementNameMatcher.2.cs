/*
 * Matches an element-name selector token against the element in a context. The base class's
 * IsApplicable check must pass first, and then the element name must equal TagName under an
 * ordinal, case-insensitive comparison.
 */
using System;

internal class ElementNameMatcher : ElementMatcherBase
{
    #region · Constructor ·

    public ElementNameMatcher(ComponentValue2 token)
        : base(token)
    {
    }

    #endregion

    #region · Override ElementMatcherBase ·

    internal override bool Matches(ElementContext2 context)
    {
        ElementNode element = context.Element;
        if (!IsApplicable(element, context))
        {
            return false;
        }

        return element.Name.Equals(TagName, StringComparison.OrdinalIgnoreCase);
    }

    #endregion
}
