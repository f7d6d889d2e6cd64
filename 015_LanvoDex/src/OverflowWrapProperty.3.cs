/*
 * Binds the overflow-wrap CSS property to OverflowWrap values. Each constructor forwards
 * PropertyType.OverflowWrap to CssValueProperty. CreateEmpty supplies a blank instance through the
 * private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OverflowWrapProperty : CssValueProperty<OverflowWrap>
{
	internal OverflowWrapProperty(CssExpression expression, IList<CssExpression> backgroudExps)
		: base(PropertyType.OverflowWrap, expression, backgroudExps)
	{
	}

	internal OverflowWrapProperty(OverflowWrap primitive)
		: base(PropertyType.OverflowWrap, primitive)
	{
	}

	private OverflowWrapProperty()
	{
	}

	protected override PropertyBase<PropertyValue<OverflowWrap>> CreateEmpty()
	{
		return new OverflowWrapProperty();
	}

	/// <summary>
	/// Each read builds a new property instance set to Normal.
	/// </summary>
	public static OverflowWrapProperty CreateNormal
	{
		get
		{
			return new OverflowWrapProperty(OverflowWrap.Normal);
		}
	}
}
