/*
 * Holds nav-right as a ContentProperty built from the first value of the declaration, defaulting
 * to auto. The value constructor is private and is used only by CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class NavRightProperty : CssPropertyValue<ContentProperty>
{
	internal NavRightProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.NavRight, keyword, tokens)
	{
	}

	private NavRightProperty(ContentProperty value)
		: base(PropertyType.NavRight, value)
	{
	}

	private NavRightProperty()
	{
	}

	internal override ContentProperty ParseValue(IList<Token> tokens)
	{
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		// Only the first value token is passed on, and the ContentProperty constructor decides
		// whether it is accepted.
		return new ContentProperty(values.FirstValue);
	}

	protected override CssPropertyValue<ContentProperty> CreateInstance()
	{
		return new NavRightProperty();
	}

	internal static NavRightProperty CreateDefault()
	{
		return new NavRightProperty(ContentProperty.CreateAuto());
	}
}
