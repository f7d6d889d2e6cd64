/// <summary>
/// Holds ruby-position as a RubyPosition enum via the CssStructValue base, adding the property
/// type, a blank-instance factory and a default set to Before.
/// </summary>
internal class RubyPositionProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.RubyPosition> {
	internal RubyPositionProperty(Token token, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, token, values) {
	}

	internal RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, value) {
	}

	private RubyPositionProperty() {
	}

	protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.RubyPosition>> CreateInstance() {
		return new RubyPositionProperty();
	}

	/// <summary>
	/// Builds an instance directly from the Before enum member instead of from parsed tokens.
	/// </summary>
	public static RubyPositionProperty CreateBefore() {
		return new RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition.Before);
	}
}
