/*
 * Holds the value of a font-family declaration as a QuotedNameList, either parsed from value
 * tokens or passed in directly. ParseFamilies rejects an empty token list, drops the comma tokens
 * and wraps the remaining names. CreateEmpty and Default supply ready-made instances.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>Container for the font-family CSS property</summary>
internal class FontFamilyProperty : TypedProperty<QuotedNameList>
{
    internal FontFamilyProperty(TokenReader referTo, IList<TokenReader> valueTokens) : base(PropertyType.FontFamily, referTo, valueTokens)
    {
    }

    internal FontFamilyProperty(QuotedNameList propertyValue) : base(PropertyType.FontFamily, propertyValue)
    {
    }

    internal FontFamilyProperty(TokenReader referTo, QuotedNameList propertyValue) : base(PropertyType.FontFamily, referTo, propertyValue)
    {
    }

    private FontFamilyProperty()
    {
    }

    internal override QuotedNameList ParseFamilies(IList<TokenReader> tokens)
    {
        // A declaration with no value tokens is a parse error, not an empty family list.
        if (tokens.Count == 0)
        {
            throw new CssParseException(base.CreateTokenErrorMessage());
        }
        ((List<TokenReader>)tokens).RemoveAll(IsComma);
        // The cast above requires a List<TokenReader>, and the commas are removed from the
        // caller's list in place; for example, Arial , serif leaves two name tokens.
        return new QuotedNameList(tokens);
    }

    /// <summary>Creates an empty instance of the property</summary>
    protected override TypedProperty<QuotedNameList> CreateEmpty()
    {
        return new FontFamilyProperty();
    }

	/// <summary>Gets a new instance holding an empty family list</summary>
	public static FontFamilyProperty Default
	{
		// Each read builds a new instance, so callers never share one family list.
		get { return new FontFamilyProperty(QuotedNameList.CreateEmpty()); }
	}

    private static bool IsComma(TokenReader token)
    {
        return token.Type == TokenType.Comma;
    }
}
