/*
 * Models the bottom-left border radius property: ComputeValue turns tokens into a
 * BorderRadiusValue, or a ready value is passed in, and CreateInitial wraps BorderRadiusValue's
 * own initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderBottomLeftRadiusProperty : CssProperty<BorderRadiusValue>
{
	internal BorderBottomLeftRadiusProperty(CssTokenReader reader, IList<CssTokenReader> values) : base(PropertyType.BorderBottomLeftRadius, reader, values)
	{
	}

	internal BorderBottomLeftRadiusProperty(BorderRadiusValue radius) : base(PropertyType.BorderBottomLeftRadius, radius)
	{
	}

	private BorderBottomLeftRadiusProperty()
	{
	}

	internal override BorderRadiusValue ComputeValue(IList<CssTokenReader> values)
	{
		// An empty token list fails with a ParseException naming this property type instead of
		// producing an empty radius.
		if (values.Count == 0)
		{
			throw new ParseException(this.GetPropertyType());
		}
		return new BorderRadiusValue(values);
	}

	protected override CssProperty<BorderRadiusValue> CreateDefault()
	{
		return new BorderBottomLeftRadiusProperty();
	}

	public static BorderBottomLeftRadiusProperty CreateInitial()
	{
		return new BorderBottomLeftRadiusProperty(BorderRadiusValue.CreateInitial());
	}
}
