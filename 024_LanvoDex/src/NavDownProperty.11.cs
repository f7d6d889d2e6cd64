/*
 * Parses nav-down by handing the value terms, together with the property's Token, to a
 * LayoutBuilder and wrapping what it builds in a NavDownValue.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// The nav-down property.
/// </summary>
internal class NavDownProperty : PropertyBase<NavDownValue>
{
	internal NavDownProperty(CssTerm token, IList<CssTerm> remainder)
		: base(PropertyType.NavDown, token, remainder)
	{
	}

	private NavDownProperty(NavDownValue value)
		: base(PropertyType.NavDown, value)
	{
	}

	private NavDownProperty()
	{
	}

	internal override NavDownValue BuildValue(IList<CssTerm> tokens)
	{
		var builder = new LayoutBuilder(Token, tokens);
		return new NavDownValue(builder.Build());
	}

	protected override PropertyBase<NavDownValue> CreateBlank()
	{
		return new NavDownProperty();
	}

	internal static NavDownProperty Default
	{
		// The value constructor is private, so only this class can build a NavDownProperty from a
		// value; Default does so with NavDownValue.Initial.
		get { return new NavDownProperty(NavDownValue.Initial); }
	}
}
