using System;

internal static class PseudoElementParser2
{
    public static bool TryParsePseudoElement(Token token, out LanvoDex.General.Paper.Css.Model.PseudoElementType type)
    {
        // Every "::" is removed and the text lower-cased before the converter tries it; only its
        // success flag is returned.
        string value = token.Value.Replace("::", "").ToLower();
        return CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.PseudoElementType>().__n7902699be42c8a8e46fbbb45(value, out type);
    }
}
