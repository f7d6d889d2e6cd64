/// <summary>
/// Represents the min-width CSS property, tagging each instance with PropertyType.MinWidth and
/// built from either a CssValue3 with arguments or a single CssValue2.
/// </summary>
internal class MinWidthProperty : PropertyBase<CssValue2> {
	internal MinWidthProperty(CssValue3 value, System.Collections.Generic.IList<CssValue3> arguments) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MinWidth, value, arguments) {
	}

	internal MinWidthProperty(CssValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MinWidth, value) {
	}

	private MinWidthProperty() {
	}

	/// <summary>
	/// Hands the base class an empty instance built through the private parameterless constructor.
	/// </summary>
	protected override PropertyBase<CssValue2> CreateInstance() {
		return new MinWidthProperty();
	}

	/// <summary>
	/// Builds the property from CssValue2.iwx().
	/// </summary>
	public static MinWidthProperty Default() {
		return new MinWidthProperty(CssValue2.iwx());
	}
}
