/// <summary>
/// Max width holds an optional value.
/// </summary>
internal class MaxWidthProperty : CssPropertyValue<OptionalValue> {
	internal MaxWidthProperty(Token token, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, token, values) {
	}

	internal MaxWidthProperty(OptionalValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, value) {
	}

	private MaxWidthProperty() {
	}

	protected override CssPropertyValue<OptionalValue> CreateInstance() {
		return new MaxWidthProperty();
	}

	/// <summary>
	/// Default instance, with the value left unset.
	/// </summary>
	public static MaxWidthProperty CreateDefault() {
		return new MaxWidthProperty(OptionalValue.Unset);
	}
}
