/*
 * Models the padding-right property as a ParserList of CssValue2 items. Parsing is left to the
 * base class, CreateEmpty gives a blank instance, and Default gives zero padding.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class PaddingRightProperty : ParserList<CssValue2>
{
	#region ctors and init
	internal PaddingRightProperty(ComponentValue value, IList<ComponentValue> terms)
		: base(PropertyType.PaddingRight, value, terms)
	{ }

	internal PaddingRightProperty(CssValue2 values)
		: base(PropertyType.PaddingRight, values)
	{ }

	private PaddingRightProperty()
	{ }
	#endregion

	protected override ParserList<CssValue2> CreateEmpty()
	{
		return new PaddingRightProperty();
	}
	public static PaddingRightProperty Default()
	{
		// The default pairs a default component value with a unitless 0.
		return new PaddingRightProperty(new CssValue2(ComponentValue.CreateDefault(), new CssValue(0f, CssUnitType.Number)));
	}
}
