/// <summary>
/// Holds text-space-collapse as a TextSpaceCollapse enum via the CssStructValue base; the class
/// supplies the property type, a blank-instance factory and a default of Collapse.
/// </summary>
internal class TextSpaceCollapseProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse> {
	internal TextSpaceCollapseProperty(Token token, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse, token, values) {
	}

	internal TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse, value) {
	}

	private TextSpaceCollapseProperty() {
	}

	protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse>> CreateInstance() {
		return new TextSpaceCollapseProperty();
	}

	/// <summary>
	/// Builds an instance fixed to the Collapse member rather than parsed from tokens.
	/// </summary>
	public static TextSpaceCollapseProperty CreateCollapsed() {
		return new TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Collapse);
	}
}
