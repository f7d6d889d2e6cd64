/*
 * Ties the Perspective property type to a CssPerspectiveValue. ParseValue runs the value tokens
 * through a CssTransformParser built from ilg() and the tokens and wraps what aamw() returns;
 * CreateDefault wraps CssPerspectiveValue.imz() and CreateInstance supplies an empty instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PerspectiveProperty : CssProperty<CssPerspectiveValue>
{
	internal PerspectiveProperty(CssNode nameToken, IList<CssNode> valueTokens)
		: base(PropertyType.Perspective, nameToken, valueTokens)
	{
	}

	internal PerspectiveProperty(CssPerspectiveValue value)
		: base(PropertyType.Perspective, value)
	{
	}

	private PerspectiveProperty()
	{
	}

	internal override CssPerspectiveValue ParseValue(IList<CssNode> tokens)
	{
		CssTransformParser parser = new CssTransformParser(ilg(), tokens);
		return new CssPerspectiveValue(parser.aamw());
	}

	protected override CssProperty<CssPerspectiveValue> CreateInstance()
	{
		return new PerspectiveProperty();
	}

	public static PerspectiveProperty CreateDefault()
	{
		return new PerspectiveProperty(CssPerspectiveValue.imz());
	}
}
