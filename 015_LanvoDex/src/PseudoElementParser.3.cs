/*
 * Turns a CSS token into a PseudoElementType through the registered parser, which reports failure
 * for unknown names.
 */
using LanvoDex.General.Paper.Css.Model;

internal static class PseudoElementParser
{
    public static bool TryParsePseudoElement(CssToken token, out PseudoElementType type)
    {
        int prefixId = 11;
        // Replace removes the prefix anywhere in the value, not only at its start.
        string name = token.Value.Replace(LanvoDex.Actions.PdfNamedAction.b("", prefixId), "").ToLower();
        return CssValueRegistry.GetParser<PseudoElementType>().TryParse(name, out type);
    }
}
