/*
 * Parses a pseudo-element token: removes a decoded substring, lower-cases the text, then asks the
 * registered enum handler to parse it.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal static class PseudoElementParser
{
	public static bool TryParsePseudoElement(TokenReader reader, out PseudoElementType pseudoElement)
	{
		string key;
		// Every occurrence of the substring is removed before lower-casing, so matching ignores
		// case.
		key = reader.GetText().Replace(PdfNamedAction.DecryptString("", 11), "").ToLower();
		return CssEnumRegistry.GetHandler<PseudoElementType>().TryParse(key, out pseudoElement);
	}
}
