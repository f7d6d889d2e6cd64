/*
 * Wraps a border-top-width value as a typed CSS property, built either from parsed source tokens
 * or from a ready value. The private empty constructor is what Create hands back to the base class
 * whenever it needs a new instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderTopWidthProperty : CssProperty2<BorderTopWidthValue>
{
	internal BorderTopWidthProperty(CssValue source, IList<CssValue> values) : base(PropertyType.BorderTopWidth, source, values)
	{
	}
	internal BorderTopWidthProperty(BorderTopWidthValue value) : base(PropertyType.BorderTopWidth, value)
	{
	}
	private BorderTopWidthProperty()
	{
	}
	protected override CssProperty2<BorderTopWidthValue> Create()
	{
		return new BorderTopWidthProperty();
	}
	/// <summary>
	/// Each call returns a new instance wrapping BorderTopWidthValue.ocu(), so callers never share
	/// one initial property object.
	/// </summary>
	public static BorderTopWidthProperty InitialValue()
	{
		return new BorderTopWidthProperty(BorderTopWidthValue.ocu());
	}
}
