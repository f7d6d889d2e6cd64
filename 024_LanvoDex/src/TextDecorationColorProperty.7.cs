/// <summary>
/// Text-decoration-color property holding a ColorValue, either parsed from tokens or built from a
/// System.Drawing.Color.
/// </summary>
internal class TextDecorationColorProperty : CssProperty<ColorValue> {
	internal TextDecorationColorProperty(CssValue keyword, System.Collections.Generic.IList<CssValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor, keyword, values) {
	}

	private TextDecorationColorProperty() {
	}

	/// <summary>
	/// Pairs the color with the token returned by CssValue.xvy() to form the stored ColorValue.
	/// </summary>
	private TextDecorationColorProperty(System.Drawing.Color color) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor, new ColorValue(CssValue.xvy(), color)) {
	}

	protected override CssProperty<ColorValue> CreateDefault() {
		return new TextDecorationColorProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TextDecorationColorProperty CreateDefaultColor() {
		return new TextDecorationColorProperty(System.Drawing.Color.Black);
	}
}
