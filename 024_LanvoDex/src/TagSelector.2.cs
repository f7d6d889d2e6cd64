/*
 * Type selector that matches when the context element's joo() result equals one fixed name and the
 * element lacks a particular property.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class TagSelector : ActionFilter
{
    public TagSelector(CssToken2 tokenizer) : base (tokenizer)
    {
    }

    internal override bool MatchesTypeSelector(ActionContext token)
    {
        if (token.ajqj().joo().Equals(PdfNamedAction.b("", 2)))
        {
            // A name match alone is not enough: if the property is present, the result is a
            // non-match.
            return !StyleSelector.HasProperty(token.ajqj(), PdfNamedAction.b("", 2));
        }
        return false;
    }
}
