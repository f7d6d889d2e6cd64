/// <summary>
/// Enum-backed justify-content property. The keyword/values constructor leaves parsing to
/// CssEnumProperty, while the second constructor wraps a JustifyContent member directly.
/// </summary>
internal class JustifyContentProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.JustifyContent> {
	internal JustifyContentProperty(CssValue keyword, System.Collections.Generic.IList<CssValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, keyword, values) {
	}

	internal JustifyContentProperty(LanvoDex.General.Paper.Css.Model.JustifyContent value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, value) {
	}

	private JustifyContentProperty() {
	}

	/// <summary>
	/// Returns an instance made through the private parameterless constructor, which passes no
	/// property type or value to the base class.
	/// </summary>
	protected override CssProperty<CssValue3<LanvoDex.General.Paper.Css.Model.JustifyContent>> CreateDefault() {
		return new JustifyContentProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static JustifyContentProperty CreateFlexStart() {
		return new JustifyContentProperty(LanvoDex.General.Paper.Css.Model.JustifyContent.FlexStart);
	}
}
