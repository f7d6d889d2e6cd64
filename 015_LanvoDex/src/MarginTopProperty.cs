using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class MarginTopProperty : CssPropertyValue<ZeroableLength>
{
	internal MarginTopProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.MarginTop, token, tokens)
	{
	}

	internal MarginTopProperty(ZeroableLength value)
		: base(Model.PropertyType.MarginTop, value)
	{
	}

	private MarginTopProperty()
	{
	}

	protected override CssPropertyValue<ZeroableLength> CreateInstance()
	{
		return new MarginTopProperty();
	}

	public static MarginTopProperty CreateDefault()
	{
		return new MarginTopProperty(ZeroableLength.CreateZero());
	}
}
