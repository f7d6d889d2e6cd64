/*
 * Models the tab-size property as a ParserList of CssValue2 items. Parsing is left to the base
 * class, and CreateEmpty supplies a blank instance.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TabSizeProperty : ParserList<CssValue2>
{
	#region ctors and init
	internal TabSizeProperty(ComponentValue value, System.Collections.Generic.IList<ComponentValue> terms)
		: base(PropertyType.TabSize, value, terms)
	{ }

	internal TabSizeProperty(CssValue2 values)
		: base(PropertyType.TabSize, values)
	{ }

	private TabSizeProperty()
	{ }
	#endregion
	protected override ParserList<CssValue2> CreateEmpty()
	{
		return new TabSizeProperty();
	}
	public static TabSizeProperty Default()
	{
		// The default is a unitless 8, paired with a default component value.
		return new TabSizeProperty(new CssValue2(ComponentValue.CreateDefault(), new CssValue(8f, CssUnitType.Number)));
	}
}
