using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class ListStyleImageProperty : CssPropertyValue<UrlValue>
{
	internal ListStyleImageProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.ListStyleImage, token, tokens)
	{
	}

	internal ListStyleImageProperty(UrlValue value)
		: base(Model.PropertyType.ListStyleImage, value)
	{
	}

	private ListStyleImageProperty()
	{
	}

	protected override CssPropertyValue<UrlValue> CreateInstance()
	{
		return new ListStyleImageProperty();
	}

	public static ListStyleImageProperty CreateDefault()
	{
		return new ListStyleImageProperty(UrlValue.CreateEmpty());
	}
}
