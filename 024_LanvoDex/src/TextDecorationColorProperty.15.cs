/// <summary>
/// Holds text-decoration-color as a ColorValue. Besides parsing CSS terms, it can be built from a
/// System.Drawing.Color, a path that is private and reached here only through CreateBlackColor.
/// </summary>
internal class TextDecorationColorProperty : ValuePropertyBase<ColorValue> {
	internal TextDecorationColorProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor, term, values) {
	}

	private TextDecorationColorProperty() {
	}

	/// <summary>
	/// Wraps the color in a ColorValue whose term comes from CssTerm.why.
	/// </summary>
	private TextDecorationColorProperty(System.Drawing.Color color) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor, new ColorValue(CssTerm.why(), color)) {
	}

	protected override ValuePropertyBase<ColorValue> CreateInstance() {
		return new TextDecorationColorProperty();
	}

	public static TextDecorationColorProperty CreateBlackColor() {
		return new TextDecorationColorProperty(System.Drawing.Color.Black);
	}
}
