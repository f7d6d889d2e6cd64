/*
 * Matches when exactly one child of the element's parent has a __nb1556dea32e9d0cdbfed038f() value
 * equal, ignoring case, to the element's ras() value. The siblings are scanned from the last child
 * backwards.
 */
using System;
using Spire.License;
using LanvoDex.General.Paper.Css.Parser;
  
internal class IdentifierMatcher : PseudoClassSelector
{
    public IdentifierMatcher(Token token) : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        // An element with no parent never matches.
        if (context.afst().GetParentNode() == null)
        {
            return false;
        }

        string text = context.afst().ras();
        DomNode2 sibling = context.afst().GetParentNode().GetLastChild();
        int num = 0;

        while (true)
        {
            if (sibling.__nb1556dea32e9d0cdbfed038f().Equals(text, StringComparison.OrdinalIgnoreCase))
            {
                num++;
            }

            // Once the count passes 2 the result can only be false, so the scan stops early.
            if (num > 2)
            {
                break;
            }

            sibling = sibling.FindPreviousSibling();
            if (sibling == null)
            {
                break;
            }
        }

        return num == 1;
    }
}
