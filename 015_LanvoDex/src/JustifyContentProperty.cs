/// <summary>
/// Holds a justify-content setting as a JustifyContent enum through the CssStructValue base; this
/// class only fixes the property type and supplies the instance factory and a default.
/// </summary>
internal class JustifyContentProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.JustifyContent> {
	internal JustifyContentProperty(Token token, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, token, values) {
	}

	internal JustifyContentProperty(LanvoDex.General.Paper.Css.Model.JustifyContent value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, value) {
	}

	private JustifyContentProperty() {
	}

	protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.JustifyContent>> CreateInstance() {
		return new JustifyContentProperty();
	}

	/// <summary>
	/// Builds an instance fixed to FlexStart rather than parsed from tokens.
	/// </summary>
	public static JustifyContentProperty CreateFlexStart() {
		return new JustifyContentProperty(LanvoDex.General.Paper.Css.Model.JustifyContent.FlexStart);
	}
}
