/*
 * Models the CSS widows property by tying PropertyBase to PropertyType.Widows; its default is a
 * plain number 2.
 */
using System.Security;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class WidowsProperty: PropertyBase<CssPropertyValue>
{
	internal WidowsProperty(ComponentValue value, System.Collections.Generic.IList<ComponentValue> list): base(PropertyType.Widows, value, list)
	{
	}

	internal WidowsProperty(CssPropertyValue value): base(PropertyType.Widows, value)
	{
	}

	private WidowsProperty()
	{
	}

	/// <summary>
	/// Hands the base class a blank instance made through the private constructor.
	/// </summary>
	protected override PropertyBase<CssPropertyValue> CreateInstance()
	{
		return new WidowsProperty();
	}

	[SpecialName]
	public static WidowsProperty CreateDefault()
	{
		// CssUnitType.Number keeps 2 unitless, a count rather than a length.
		return new WidowsProperty(new CssPropertyValue(ComponentValue.xvo(), new CssNumber(2f, CssUnitType.Number)));
	}
}
