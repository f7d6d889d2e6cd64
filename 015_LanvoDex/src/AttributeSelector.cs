/*
 * Two pseudo-class selectors, each judging the one element held by the match context. The first
 * accepts an element only when its base URI equals a fixed string and it also carries an attribute
 * named by that same string. The second accepts only an element whose parent is an element and
 * which is that parent's last element child.
 */
using System;
using LanvoDex.General.Paper.Dom;

internal class TagNameMatcher : PseudoClassSelector
{
    public TagNameMatcher(Token token) : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        if (!context.GetElement().GetBaseUri().Equals(Strings.CssRegex__regex74))
        {
            return false;
        }
        return AttributeSequence.HasAttribute(context.GetElement(), Strings.CssRegex__regex74);
    }
}

internal class RootMatcher : PseudoClassSelector
{
    public RootMatcher(Token token) : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        DomElement element = context.GetElement();
        if (element.GetParentNode() == null)
        {
            return false;
        }
        if (element.GetParentNode().GetNodeType() != NodeType.Element)
        {
            return false;
        }
        DomElement parent = element.GetParentNode() as DomElement;
        if (parent.LastChildElement == null)
        {
            return false;
        }
        if (!parent.LastChildElement().Equals(element))
        {
            return false;
        }
        return element.NextElementSibling == null;
    }
}
