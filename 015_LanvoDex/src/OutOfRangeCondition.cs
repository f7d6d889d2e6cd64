/*
 * Selector condition for an element whose integer value lies outside its bounds. It requires a
 * fixed tag name and several attribute checks, and then a value attribute that parses as an int. A
 * lower bound attribute that is missing or not an integer becomes int.MinValue, and an upper bound
 * becomes int.MaxValue, so a missing bound can never cause a match. The condition matches when the
 * value is below the minimum or above the maximum.
 */
using System;
using LanvoDex.Actions;

internal class OutOfRangeCondition : SelectorList
{
    public OutOfRangeCondition(TokenReader reader)
        : base(reader)
    {
    }

    internal override bool Matches(ActionContext context)
    {
        // Unlike NameMatchCondition, this tag comparison uses the default string.Equals, which is
        // ordinal and case-sensitive.
        if (!context.Element.TagName.Equals(PdfNamedAction.b("", 11)))
            return false;

        if (!CssSelector.HasAttribute(context.Element, PdfNamedAction.b("", 11)))
            return false;

        if (!CssSelector.AttributeEquals(context.Element, PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), true))
            return false;

        if (!CssSelector.HasAttribute(context.Element, PdfNamedAction.b("", 11)))
            return false;

        string text = CssSelector.GetAttributeValue(context.Element, PdfNamedAction.b("", 11));
        int value;
        // A missing or non-integer value fails the match instead of throwing.
        if (!int.TryParse(text, out value))
            return false;

        int min;
        if (CssSelector.HasAttribute(context.Element, PdfNamedAction.b("", 11)))
        {
            text = CssSelector.GetAttributeValue(context.Element, PdfNamedAction.b("", 11));
            if (!int.TryParse(text, out min))
                min = int.MinValue;
        }
        else
        {
            min = int.MinValue;
        }

        int max;
        if (CssSelector.HasAttribute(context.Element, PdfNamedAction.b("", 11)))
        {
            text = CssSelector.GetAttributeValue(context.Element, PdfNamedAction.b("", 11));
            if (!int.TryParse(text, out max))
                max = int.MaxValue;
        }
        else
        {
            max = int.MaxValue;
        }

        // Both bounds are inclusive. With min 1 and max 10, a value of 5 gives false, 0 gives true
        // and 11 gives true. A value equal to a bound does not match.
        if (value < min)
            return true;

        return max < value;
    }
}
