/*
 * Represents the text-emphasis-style declaration. Parse does no checking of its own and simply
 * wraps whatever term the parser's ᜂ returns in a PropertyValue.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class TextEmphasisStyleProperty : CssProperty2<PropertyValue>
{
	internal TextEmphasisStyleProperty(CssTerm term, IList<CssTerm> values)
		: base(PropertyType.TextEmphasisStyle, term, values)
	{
	}



	private TextEmphasisStyleProperty(PropertyValue value)
		: base(PropertyType.TextEmphasisStyle, value)
	{
	}



	private TextEmphasisStyleProperty()
	{
	}

	internal override PropertyValue Parse(IList<CssTerm> values)
	{
		CssValueParser parser = new CssValueParser(ᜊ(), values);
		return new PropertyValue(parser.ᜂ());
	}

	protected override CssProperty2<PropertyValue> CreateDefault()
	{
		return new TextEmphasisStyleProperty();
	}

	/// <summary>
	/// Each read builds a fresh instance from PropertyValue.ᜁ() through the private constructor.
	/// </summary>
	internal static TextEmphasisStyleProperty Initial
	{
		get
		{
			return new TextEmphasisStyleProperty(PropertyValue.ᜁ());
		}
	}
}
