/*
 * Converts a component value to a pseudo-element type by removing one substring from its text,
 * lowercasing the rest and parsing that as the enum name.
 */
using System;

internal static class PseudoElementParser
{
    public static bool TryParsePseudoElement(ComponentValue2 value, out LanvoDex.General.Paper.Css.Model.PseudoElementType result)
    {
        var name = value.ykx().Replace(LanvoDex.Actions.PdfNamedAction.b("", 16), "").ToLower();
        return EnumParsers.woq<LanvoDex.General.Paper.Css.Model.PseudoElementType>().__n3fdba35f04dc8c462986c992(name, out result);
    }
}
