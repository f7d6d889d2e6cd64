/// <summary>
/// Height holds a nullable length value.
/// </summary>
internal class HeightProperty : CssPropertyValue<NullableLengthValue> {
	internal HeightProperty(Token token, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, token, values) {
	}

	internal HeightProperty(NullableLengthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, value) {
	}

	private HeightProperty() {
	}

	protected override CssPropertyValue<NullableLengthValue> CreateInstance() {
		return new HeightProperty();
	}

	/// <summary>
	/// Default instance, built from NullableLengthValue.Default().
	/// </summary>
	public static HeightProperty CreateDefault() {
		return new HeightProperty(NullableLengthValue.Default());
	}
}
