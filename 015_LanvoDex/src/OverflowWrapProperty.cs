/// <summary>
/// Holds overflow-wrap as an OverflowWrap enum via the CssStructValue base; this class adds only
/// the property type, a factory for blank instances and a Normal default.
/// </summary>
internal class OverflowWrapProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.OverflowWrap> {
	internal OverflowWrapProperty(Token token, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowWrap, token, values) {
	}

	internal OverflowWrapProperty(LanvoDex.General.Paper.Css.Model.OverflowWrap value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowWrap, value) {
	}

	private OverflowWrapProperty() {
	}

	/// <summary>
	/// Returns a fresh blank instance through the private constructor.
	/// </summary>
	protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.OverflowWrap>> CreateInstance() {
		return new OverflowWrapProperty();
	}

	public static OverflowWrapProperty CreateNormal() {
		return new OverflowWrapProperty(LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal);
	}
}
