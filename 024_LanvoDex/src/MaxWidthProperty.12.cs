/// <summary>
/// Models the max-width CSS property as a CssLength value keyed by PropertyType.MaxWidth, built
/// from parsed CssValue input or directly from a length.
/// </summary>
internal class MaxWidthProperty : CssProperty2<CssLength> {
	internal MaxWidthProperty(CssValue value, System.Collections.Generic.IList<CssValue> values)
	: base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, value, values) {
	}

	internal MaxWidthProperty(CssLength length)
	: base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, length) {
	}

	private MaxWidthProperty()
	: base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, CssLength.xpq()) {
	}

	/// <summary>
	/// Gives the base class a fresh instance seeded with the same length that CreateDefault uses.
	/// </summary>
	protected override CssProperty2<CssLength> CreateBlank() {
		return new MaxWidthProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static MaxWidthProperty CreateDefault() {
		return new MaxWidthProperty(CssLength.xpq());
	}
}
