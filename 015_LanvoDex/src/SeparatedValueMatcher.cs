/*
 * Matches an element when the attribute named "none" holds a value that, split on "-", has a piece
 * equal to this selector's Text. The context settings decide whether case matters.
 */
using System;

internal class SeparatedValueMatcher : CssSelector
{
    internal SeparatedValueMatcher(TokenReader reader)
        : base(reader)
    {
    }

    internal override bool Matches(ActionContext context)
    {
        string attributeName = "none", separator = "-";

        if (!CssSelector.HasAttribute(context.Element(), attributeName))
            return false;

        // Empty pieces are dropped, so "a--b" yields only "a" and "b". For example, "en-US" splits
        // into "en" and "US", so a Text of "us" matches only when case is ignored.
        string[] values = CssSelector.GetAttributeValue(context.Element(), attributeName)
            .Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var value in values)
        {
            if (context.Settings().IsCaseSensitive())
            {
                if (Text.Equals(value))
                    return true;
            }
            else if (Text.Equals(value, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }
}
