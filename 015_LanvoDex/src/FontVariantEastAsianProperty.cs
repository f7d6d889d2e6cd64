/*
 * Binds font-variant-east-asian to the FontVariantEastAsian enumeration, with Normal as the
 * default. Because no ParseValue is overridden here, parsing relies on the CssStructValue base.
 * CreateInstance supplies an object built with the parameterless constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantEastAsianProperty : CssStructValue<FontVariantEastAsian>
{
	internal FontVariantEastAsianProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.FontVariantEastAsian, keyword, tokens)
	{
	}

	internal FontVariantEastAsianProperty(FontVariantEastAsian value)
		: base(PropertyType.FontVariantEastAsian, value)
	{
	}

	private FontVariantEastAsianProperty()
	{
	}

	protected override CssPropertyValue<StructValue<FontVariantEastAsian>> CreateInstance()
	{
		return new FontVariantEastAsianProperty();
	}

	public static FontVariantEastAsianProperty CreateDefault()
	{
		return new FontVariantEastAsianProperty(FontVariantEastAsian.Normal);
	}
}
