using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class PaddingLeftProperty : CssPropertyValue<NumberProperty>
{
	internal PaddingLeftProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.PaddingLeft, token, tokens)
	{
	}

	internal PaddingLeftProperty(NumberProperty value)
		: base(Model.PropertyType.PaddingLeft, value)
	{
	}

	private PaddingLeftProperty()
	{
	}

	protected override CssPropertyValue<NumberProperty> CreateInstance()
	{
		return new PaddingLeftProperty();
	}

	public static PaddingLeftProperty CreateDefault()
	{
		return new PaddingLeftProperty(new NumberProperty(Token.CreateEmpty(), new CssLength(0f, Model.CssUnitType.Number)));
	}
}
