/*
 * Represents the outline-offset CSS property with a CssPerspectiveValue, parsed from one node that
 * a CssTransformParser yields.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OutlineOffsetProperty : CssProperty<CssPerspectiveValue>
{
	internal OutlineOffsetProperty(CssNode node, IList<CssNode> values)
		: base(PropertyType.OutlineOffset, node, values)
	{
	}

	private OutlineOffsetProperty(CssPerspectiveValue value)
		: base(PropertyType.OutlineOffset, value)
	{
	}

	private OutlineOffsetProperty()
	{
	}

	/// <summary>
	/// Builds a CssTransformParser over ilg() and the values, then wraps the node from aamw() in a
	/// CssPerspectiveValue.
	/// </summary>
	internal override CssPerspectiveValue ParseValue(IList<CssNode> values)
	{
		CssTransformParser parser = new CssTransformParser(ilg(), values);
		return new CssPerspectiveValue(parser.aamw());
	}

	protected override CssProperty<CssPerspectiveValue> CreateInstance()
	{
		return new OutlineOffsetProperty();
	}

	/// <summary>
	/// The initial state uses CssPerspectiveValue.imx() through the private value constructor.
	/// </summary>
	internal static OutlineOffsetProperty CreateInitial()
	{
		return new OutlineOffsetProperty(CssPerspectiveValue.imx());
	}
}
