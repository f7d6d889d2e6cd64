/// <summary>
/// Height property holding a CssValue2, built either from a parsed keyword and values or from a
/// value supplied directly.
/// </summary>
internal class HeightProperty : CssProperty<CssValue2> {
	internal HeightProperty(CssValue keyword, System.Collections.Generic.IList<CssValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, keyword, values) {
	}

	internal HeightProperty(CssValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, value) {
	}

	private HeightProperty() {
	}

	protected override CssProperty<CssValue2> CreateDefault() {
		return new HeightProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static HeightProperty CreateAuto() {
		return new HeightProperty(CssValue2.lgr());
	}
}
