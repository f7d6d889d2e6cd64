/// <summary>
/// Converts the OverflowWrap enum to and from CSS and covers only Normal and BreakWord. ToCss maps
/// each value through Pdf3DRendermode.b and throws for any other value. The string TryParse
/// lower-cases its input and throws when no comparison matches. The token TryParse matches the type
/// from reader.ᜅ() and returns false, with Normal as the fallback.
/// </summary>
internal class OverflowWrapConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.OverflowWrap> {
	public override string ToCss(LanvoDex.General.Paper.Css.Model.OverflowWrap value) {
		int c = 3;
		switch (value) {
		case LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal:
			return LanvoDex.Annotations.Pdf3DRendermode.b("", c);
		case LanvoDex.General.Paper.Css.Model.OverflowWrap.BreakWord:
			return LanvoDex.Annotations.Pdf3DRendermode.b("", c);
		default:
			throw new System.ArgumentException(LanvoDex.Annotations.Pdf3DRendermode.b("", c));
		}
	}
	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.OverflowWrap result) {
		// c is 2 here but 3 in ToCss, so the b calls in the two methods get different second
		// arguments.
		int c = 2;
		string a = value.ToLower();
		if (a == LanvoDex.Annotations.Pdf3DRendermode.b("", c)) {
			result = LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal;
			return true;
		}
		if (a == LanvoDex.Annotations.Pdf3DRendermode.b("", c)) {
			result = LanvoDex.General.Paper.Css.Model.OverflowWrap.BreakWord;
			return true;
		}
		throw new System.ArgumentException(LanvoDex.Annotations.Pdf3DRendermode.b("", c));
	}
	public override bool TryParse(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.OverflowWrap result) {
		LanvoDex.General.Paper.Css.Parser.TokenType a = reader.ᜅ();
		if (a == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal) {
			result = LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal;
			return true;
		}
		if (a == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBreakWord) {
			result = LanvoDex.General.Paper.Css.Model.OverflowWrap.BreakWord;
			return true;
		}
		// Normal fills the out parameter when the token is neither keyword, and false signals that
		// nothing matched.
		result = LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal;
		return false;
	}
	public OverflowWrapConverter() {
	}
}
