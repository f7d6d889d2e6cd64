/*
 * Implements a functional pseudo-class that takes one keyword argument. It matches when the
 * keyword equals an accepted attribute value found on the element or on its nearest ancestor that
 * has one. The constructor checks the argument once, and Matches walks up the element tree on
 * every call.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom;

/// <summary>Functional pseudo-class selector that matches an inherited attribute value.</summary>
internal class TagNameSelector : PseudoClassSelector
{
    public TagNameSelector(Token token, IList<Token> arguments)
        : base(token, arguments)
    {
        // Exactly one argument is required, and any other count is reported against the selector
        // token itself.
        if (arguments.Count != 1)
        {
            throw new UnexpectedTokenException(token);
        }

        // ToLower uses the current culture. Only the lowercased argument has to be in the accepted
        // set, so upper-case input also passes.
        string value = arguments[0].Value.ToLower();
        if (value != "" && value != "" && value != "")
        {
            throw new UnexpectedTokenException(arguments[0]);
        }
    }

    internal override bool Matches(MatchContext context)
    {
        string actual = GetInheritedValue(context.Element);
        // The argument is read again from the base class's selector names and lowercased on every
        // match.
        string expected = GetSelectorNames()[0].ToLower();

        if (actual.Equals(expected))
        {
            return true;
        }

        if (actual.Equals("") && expected.Equals(""))
        {
            return true;
        }

        return false;
    }

    private static string GetInheritedValue(DomElement element)
    {
        // An attribute value outside the accepted set is ignored, and the search moves on to the
        // parent as if the attribute were absent.
        if (AttributeSequence.HasAttribute(element, ""))
        {
            string value = AttributeSequence.GetAttributeValue(element, "");
            if (value == "" || value == "" || value == "")
            {
                return value;
            }
        }

        // The walk stops at the root or at a non-element parent such as the document, and returns
        // the default value there. The recursion depth equals the number of element ancestors.
        if (element.GetParentNode() == null || element.GetParentNode().GetNodeType() != NodeType.Element)
        {
            return "";
        }

        return GetInheritedValue(element.GetParentNode() as DomElement);
    }
}
