/// <summary>
/// Binds an enum-valued CssProperty over CSSTextAlign to PropertyType.WritingMode, built from
/// declaration tokens or from a given value. CreateDefault yields CSSTextAlign.HTb, and
/// CreateInstance returns a blank instance through the private constructor.
/// </summary>
internal class TextAlignProperty : CssProperty<LanvoDex.General.Paper.Css.Model.CSSTextAlign> {
	internal TextAlignProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.WritingMode, nameToken, valueTokens) {
	}

	internal TextAlignProperty(LanvoDex.General.Paper.Css.Model.CSSTextAlign value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.WritingMode, value) {
	}

	private TextAlignProperty() {
	}

	protected override PropertyBase<CssPropertyValue<LanvoDex.General.Paper.Css.Model.CSSTextAlign>> CreateInstance() {
		return new TextAlignProperty();
	}

	public static TextAlignProperty CreateDefault() {
		return new TextAlignProperty(LanvoDex.General.Paper.Css.Model.CSSTextAlign.HTb);
	}

}
