/// <summary>
/// Max-width property holding a MaxWidthValue, built either from parsed tokens or from a value
/// supplied directly.
/// </summary>
internal class MaxWidthProperty : CssProperty<MaxWidthValue> {
	internal MaxWidthProperty(CssValue keyword, System.Collections.Generic.IList<CssValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, keyword, values) {
	}

	internal MaxWidthProperty(MaxWidthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, value) {
	}

	private MaxWidthProperty() {
	}

	protected override CssProperty<MaxWidthValue> CreateDefault() {
		return new MaxWidthProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static MaxWidthProperty CreateDefaultWidth() {
		return new MaxWidthProperty(MaxWidthValue.xwu());
	}
}
