/*
 * Matches an element only when its tag name equals "html" exactly, case included, and
 * ActionFilterBase.HasTagName also accepts it for "html".
 */
using System;
using LanvoDex.General.Paper.Css.Parser;

internal class TypeSelectorMatcher : CssSelectorList
{
    public TypeSelectorMatcher(CssToken token) : base(token)
    {
    }

    internal override bool Matches(MatchContext node)
    {
        if (!node.Element.TagName.Equals("html"))
        {
            return false;
        }
        return ActionFilterBase.HasTagName(node.Element, "html");
    }
}
