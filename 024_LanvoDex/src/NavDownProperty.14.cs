/*
 * Represents the nav-down CSS property, whose value is a NavDownValue wrapping one parsed node.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class NavDownProperty : CssProperty<NavDownValue>
{
	internal NavDownProperty(CssNode node, IList<CssNode> values)
		: base(PropertyType.NavDown, node, values)
	{
	}

	private NavDownProperty(NavDownValue value)
		: base(PropertyType.NavDown, value)
	{
	}

	private NavDownProperty()
	{
	}

	/// <summary>
	/// Reads the value list with a CssTransformParser built from ilg() and wraps the node that
	/// aamw() returns.
	/// </summary>
	internal override NavDownValue ParseValue(IList<CssNode> values)
	{
		CssTransformParser parser = new CssTransformParser(ilg(), values);
		return new NavDownValue(parser.aamw());
	}

	protected override CssProperty<NavDownValue> CreateInstance()
	{
		return new NavDownProperty();
	}

	/// <summary>
	/// The initial value comes from NavDownValue.npu().
	/// </summary>
	internal static NavDownProperty CreateInitial()
	{
		return new NavDownProperty(NavDownValue.npu());
	}
}
