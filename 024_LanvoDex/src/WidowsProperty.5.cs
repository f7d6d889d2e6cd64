/// <summary>
/// Models the CSS widows property over CssValue2, built from a value and a list or from one value.
/// CreateInstance returns a blank copy through the private constructor, and CreateDefault sets the
/// number 2.
/// </summary>
internal class WidowsProperty : PropertyBase<CssValue2>
{
	internal WidowsProperty(CssValue3 A_0, System.Collections.Generic.IList<CssValue3> A_1)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Widows, A_0, A_1)
	{
	}

	internal WidowsProperty(CssValue2 A_0)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Widows, A_0)
	{
	}

	private WidowsProperty()
	{
	}

	protected override PropertyBase<CssValue2> CreateInstance()
	{
		return new WidowsProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static WidowsProperty CreateDefault()
	{
		return new WidowsProperty(new CssValue2(CssValue3.xoi(), new Angle(2f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
	}
}
