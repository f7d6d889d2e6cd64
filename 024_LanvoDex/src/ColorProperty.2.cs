/// <summary>
/// Models the CSS color property, built either from parsed tokens or from a given ColorValue
/// wrapped in a CssValue; CreateInstance returns a blank instance.
/// </summary>
internal class ColorProperty : CssPropertyBase2<CssValue>
{
	internal ColorProperty(CssToken token, System.Collections.Generic.IList<CssToken> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Color, token, tokens)
	{
	}

	/// <summary>
	/// Wraps the color in a CssValue paired with the token from CssToken.yrt().
	/// </summary>
	internal ColorProperty(ColorValue color)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Color, new CssValue(CssToken.yrt(), color))
	{
	}

	private ColorProperty()
	{
	}

	protected override CssPropertyBase2<CssValue> CreateInstance()
	{
		return new ColorProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static ColorProperty CreateBlack()
	{
		// Routes through the ColorValue constructor.
		return new ColorProperty(new ColorValue(System.Drawing.Color.Black));
	}
}
