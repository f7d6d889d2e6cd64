/*
 * Holds the TabSize property as a CssPropertyValue built from tokens or a given value; the default
 * is the unitless number 8 paired with ComponentValue.xvo(), not a length.
 */
using LanvoDex.General.Paper.Css.Model;

internal class TabSizeProperty : PropertyBase<CssPropertyValue>
{
	public static TabSizeProperty CreateDefault()
	{
		return new TabSizeProperty(new CssPropertyValue(ComponentValue.xvo(), new CssNumber(8f, CssUnitType.Number)));
	}

	internal TabSizeProperty(ComponentValue token, System.Collections.Generic.IList<ComponentValue> values)
		: base(PropertyType.TabSize, token, values)
	{
	}

	internal TabSizeProperty(CssPropertyValue value)
		: base(PropertyType.TabSize, value)
	{
	}

	private TabSizeProperty()
	{
	}

	protected override PropertyBase<CssPropertyValue> CreateInstance()
	{
		return new TabSizeProperty();
	}
}
