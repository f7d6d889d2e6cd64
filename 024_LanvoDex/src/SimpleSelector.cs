/*
 * Implements a one-argument functional selector that matches an element when a property value,
 * resolved up the element ancestry, agrees with the lowercased argument. The constructor validates
 * the argument once. MatchesLocalName then works out the element's effective value through
 * GetInheritedValue and compares it with that argument.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

class SimpleSelector : ActionFilter
{
    public SimpleSelector(CssToken2 token, IList<CssToken2> arguments)
        : base(token, arguments)
    {
        // Exactly one argument is accepted. Zero or several arguments raise a syntax error at the
        // function token.
        if (arguments.Count != 1)
        {
            throw new CssSyntaxException(token);
        }
        // ToLower uses the current culture. The lowered text must be one of the accepted keywords,
        // or the error points at the argument token itself.
        string text = arguments[0].zdr().ToLower();
        if (text != PdfNamedAction.b("", 19) && text != PdfNamedAction.b("", 19) && text != PdfNamedAction.b("", 19))
        {
            throw new CssSyntaxException(arguments[0]);
        }
    }

    internal override bool MatchesLocalName(ActionContext token)
    {
        string text = SimpleSelector.GetInheritedValue(token.ajqj());
        // Only the argument side is lowercased here, so the resolved value must already be in the
        // matching case.
        String val = jqy()[0].ToLower();
        if (text.Equals(val))
        {
            return true;
        }
        if (text.Equals(PdfNamedAction.b("", 9)) && val.Equals(PdfNamedAction.b("", 9)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A node's own property counts only when it holds one of the accepted values. Otherwise the
    /// search continues with the node from jog() while that node is an element, and a fixed keyword
    /// is returned when the chain ends.
    /// </summary>
    private static string GetInheritedValue(ContextObject node)
    {
        if (StyleSelector.HasProperty(node, PdfNamedAction.b("", 4)))
        {
            string result = StyleSelector.GetPropertyValue(node, PdfNamedAction.b("", 4));
            if (result == PdfNamedAction.b("", 4) || result == PdfNamedAction.b("", 4) || result == PdfNamedAction.b("", 4))
            {
                return result;
            }
        }
        if ((node.jog() != null) && 
            (node.jog().__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.Element))
        {
            return SimpleSelector.GetInheritedValue(node.jog() as ContextObject);
        }
        return PdfNamedAction.b("", 4);
    }
}
