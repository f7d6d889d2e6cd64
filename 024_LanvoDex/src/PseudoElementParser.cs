/*
 * Removes one fixed substring from a token's text, lowercases the rest, and maps it to a
 * PseudoElementType through the enum converter's lookup.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal static class PseudoElementParser
{
	public static bool TryParsePseudoElement(CssTokenReader token, out PseudoElementType type)
	{
		return EnumConverter.xgk<LanvoDex.General.Paper.Css.Model.PseudoElementType>().__n8527a891e224136950ff32ca(token.zct().Replace(PdfNamedAction.b("剉", 1), "").ToLower(), out type);
	}
}
