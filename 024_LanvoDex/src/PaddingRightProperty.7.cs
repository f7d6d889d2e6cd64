/*
 * Holds the PaddingRight property as a CssPropertyValue; the default pairs ComponentValue.xvo()
 * with a unitless 0 rather than a pixel length, the same form NumericValueParser gives a plain
 * zero.
 */
using LanvoDex.General.Paper.Css.Model;

internal class PaddingRightProperty : PropertyBase<CssPropertyValue>
{
	public static PaddingRightProperty CreateDefault()
	{
		return new PaddingRightProperty(new CssPropertyValue(ComponentValue.xvo(), new CssNumber(0f, CssUnitType.Number)));
	}

	internal PaddingRightProperty(ComponentValue token, System.Collections.Generic.IList<ComponentValue> values)
		: base(PropertyType.PaddingRight, token, values)
	{
	}

	internal PaddingRightProperty(CssPropertyValue value)
		: base(PropertyType.PaddingRight, value)
	{
	}

	private PaddingRightProperty()
	{
	}

	protected override PropertyBase<CssPropertyValue> CreateInstance()
	{
		return new PaddingRightProperty();
	}
}
