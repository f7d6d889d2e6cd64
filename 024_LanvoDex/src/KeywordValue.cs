/*
 * Checks a keyword media feature. Construction accepts exactly one value token from a fixed set of
 * strings. Matching compares that keyword with a value found by walking from the event's node up
 * through element ancestors until an accepted value or a non-element is reached.
 */
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;

internal class KeywordValue : MediaFeature
{
    public KeywordValue(CssTokenReader A_0, IList<CssTokenReader> A_1)
        : base(A_0, A_1)
    {
        // Zero or several value tokens are rejected, and the exception reports the feature token
        // itself.
        if (A_1.Count != 1)
        {
            throw new ParseException(A_0);
        }
        string value = A_1[0].ᜄ().ToLower();
        if (value != PdfNamedAction.b("", 16) && value != PdfNamedAction.b("", 16) && value != PdfNamedAction.b("", 16))
        {
            throw new ParseException(A_1[0]);
        }
    }

    internal override bool MatchesElement(ActionEvent A_0)
    {
        string actual = GetInheritedValue(A_0.ᜁ());
        // Only the expected keyword is lowercased here; the inherited value is compared exactly as
        // found.
        string expected = ᜁ()[0].ToLower();
        if (actual.Equals(expected))
        {
            return true;
        }
        if (actual.Equals(PdfNamedAction.b("", 15)) && expected.Equals(PdfNamedAction.b("", 15)))
        {
            return true;
        }
        return false;
    }

    private static string GetInheritedValue(DomNode node)
    {
        if (ArgumentHelper.ᜃ(node, PdfNamedAction.b("", 13)))
        {
            string value = ArgumentHelper.ᜀ(node, PdfNamedAction.b("", 13));
            if (value == PdfNamedAction.b("", 13) || value == PdfNamedAction.b("", 13) || value == PdfNamedAction.b("", 13))
            {
                return value;
            }
        }
        // Recursion stops when ᜠ() returns null or a node that is not an element, and a fixed
        // default string is returned instead.
        if (node.ᜠ() == null || node.ᜠ().ᜁ() != NodeType.Element)
        {
            return PdfNamedAction.b("", 13);
        }
        return GetInheritedValue(node.ᜠ() as DomNode);
    }
}
