/*
 * Converts a CSS token into a pseudo-element enum value by normalizing the token's text and
 * passing it to the enum parser that CssFactory supplies.
 */
using LanvoDex.Actions;

using System;




using LanvoDex.Graphics;

using LanvoDex.General.Paper.Css.Model;

internal static class PseudoElementParser {
	public static bool TryParsePseudoElement(CssToken2 token, out PseudoElementType pseudoElement)
        {
            string valueName;
            // Removes every occurrence of the decoded string and then lowercases the text, so a
            // match does not depend on letter case.
            valueName = token.GetText().Replace(PdfNamedAction.DecodeString("", 19), "").ToLower();
            return CssFactory.GetEnumParser<PseudoElementType>().TryParse(valueName, out pseudoElement);
		}
}
