/// <summary>
/// Enum-backed text-space-collapse property. Parsing of keyword tokens is left to CssEnumProperty,
/// and a second constructor accepts a TextSpaceCollapse member directly.
/// </summary>
internal class TextSpaceCollapseProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse> {
	internal TextSpaceCollapseProperty(CssValue keyword, System.Collections.Generic.IList<CssValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse, keyword, values) {
	}

	internal TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse, value) {
	}

	private TextSpaceCollapseProperty() {
	}

	/// <summary>
	/// Returns an instance made through the private parameterless constructor, with no type or
	/// value set.
	/// </summary>
	protected override CssProperty<CssValue3<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse>> CreateDefault() {
		return new TextSpaceCollapseProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TextSpaceCollapseProperty CreateCollapsed() {
		return new TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Collapse);
	}
}
