/// <summary>
/// Models the bottom border style as a typed CSS property over BorderStyle, built either from a
/// parsed value and its value list or from a given style, both tagged BorderBottomStyle.
/// </summary>
internal class BorderBottomStyleProperty : CssPropertyBase<LanvoDex.General.Paper.Css.Model.BorderStyle>
{
	internal BorderBottomStyleProperty(CssValue2 value, System.Collections.Generic.IList<CssValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomStyle, value, values) {
	}
	private BorderBottomStyleProperty() {
	}
	internal BorderBottomStyleProperty(LanvoDex.General.Paper.Css.Model.BorderStyle style) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomStyle, style) {
	}
	/// <summary>
	/// Hands the base class a fresh instance from the private parameterless constructor, which
	/// passes no property type or value.
	/// </summary>
	protected override CssProperty<BoxValue<LanvoDex.General.Paper.Css.Model.BorderStyle>> CreateDefault() {
		return new BorderBottomStyleProperty();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public static BorderBottomStyleProperty CreateNone() {
		return new BorderBottomStyleProperty(LanvoDex.General.Paper.Css.Model.BorderStyle.None);
	}
}
