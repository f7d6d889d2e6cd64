/// <summary>
/// Holds max-width as a MaxWidthValue, taken from parsed CSS terms or a ready value. CreateDefault
/// wraps whatever MaxWidthValue.wiu returns.
/// </summary>
internal class MaxWidthProperty : ValuePropertyBase<MaxWidthValue> {
	internal MaxWidthProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, term, values) {
	}

	internal MaxWidthProperty(MaxWidthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, value) {
	}

	private MaxWidthProperty() {
	}

	protected override ValuePropertyBase<MaxWidthValue> CreateInstance() {
		return new MaxWidthProperty();
	}

	public static MaxWidthProperty CreateDefault() {
		return new MaxWidthProperty(MaxWidthValue.wiu());
	}
}
