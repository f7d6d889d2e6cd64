using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class TopProperty : CssPropertyValue<NullableLengthValue>
{
	internal TopProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.Top, token, tokens)
	{
	}

	internal TopProperty(NullableLengthValue value)
		: base(Model.PropertyType.Top, value)
	{
	}

	private TopProperty()
	{
	}

	protected override CssPropertyValue<NullableLengthValue> CreateInstance()
	{
		return new TopProperty();
	}

	public static TopProperty CreateDefault()
	{
		return new TopProperty(NullableLengthValue.Default());
	}
}
