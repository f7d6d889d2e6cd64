/*
 * Matches an element when the value of the attribute looked up by nameId, split into tokens, holds
 * one equal to the selector's class name; the comparison is exact or ordinal ignore-case, as the
 * match options say.
 */
using System;

internal class ClassNameMatcher : ActionFilterBase
{
    internal ClassNameMatcher(CssToken token) : 
            base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        int nameId = 17;
        // An element without the attribute never matches, and GetAttributeValue is then never
        // called on it.
        if (!ActionFilterBase.HasAttribute(context.GetElement(), LanvoDex.Actions.PdfNamedAction.b("", nameId)))
        {
            return false;
        }
        // RemoveEmptyEntries drops the empty tokens that repeated separators leave, so they are
        // never compared with the class name.
        string[] names = ActionFilterBase.GetAttributeValue(context.GetElement(), LanvoDex.Actions.PdfNamedAction.b("", nameId)).Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", nameId) }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string name in names)
        {
            if (context.GetOptions().IsCaseSensitive())
            {
                if (this.GetClassName().Equals(name))
                {
                    return true;
                }
            }
            else if (this.GetClassName().Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }
}
