using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OpacityProperty : CssPropertyValue<NumberProperty>
{
	internal OpacityProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.Opacity, keyword, tokens)
	{
	}

	internal OpacityProperty(NumberProperty value)
		: base(PropertyType.Opacity, value)
	{
	}

	private OpacityProperty()
	{
	}

	protected override CssPropertyValue<NumberProperty> CreateInstance()
	{
		return new OpacityProperty();
	}

	public static OpacityProperty CreateDefault()
	{
		// Initial opacity is the plain number 1, built on an empty token because no source text
		// produced it.
		return new OpacityProperty(new NumberProperty(Token.CreateEmpty(), new CssLength(1f, CssUnitType.Number)));
	}
}
