/*
 * Wraps a bottom value as a typed CSS property, made from source tokens or a ready value. Create
 * returns a blank instance for the base class, and InitialValue wraps BottomValue.lhl().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BottomProperty : CssProperty2<BottomValue>
{
	internal BottomProperty(CssValue source, IList<CssValue> values) : base(PropertyType.Bottom, source, values)
	{
	}
	internal BottomProperty(BottomValue value) : base(PropertyType.Bottom, value)
	{
	}
	private BottomProperty()
	{
	}
	protected override CssProperty2<BottomValue> Create()
	{
		return new BottomProperty();
	}
	public static BottomProperty InitialValue()
	{
		return new BottomProperty(BottomValue.lhl());
	}
}
