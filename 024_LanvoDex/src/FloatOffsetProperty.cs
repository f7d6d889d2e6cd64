/*
 * Models the float-offset CSS property, holding its value as a ValueNode built either from raw
 * value tokens or from an already parsed node.
 */
using System.Collections.Generic;

internal class FloatOffsetProperty : CssProperty<ValueNode>
{
	internal FloatOffsetProperty(CssTokenReader name, IList<CssTokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FloatOffset, name, values)
	{
	}

	internal FloatOffsetProperty(ValueNode value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FloatOffset, value)
	{
	}

	private FloatOffsetProperty()
	{
	}

	internal override ValueNode CreateValue(IList<CssTokenReader> values)
	{
		return new ValueNode(values);
	}

	/// <summary>
	/// Lets the base class get a blank instance of this same type through the private constructor.
	/// </summary>
	protected override CssProperty<ValueNode> CreateEmpty()
	{
		return new FloatOffsetProperty();
	}

	public static FloatOffsetProperty Default()
	{
		return new FloatOffsetProperty(ValueNode.Default());
	}
}
