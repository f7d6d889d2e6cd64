/// <summary>
/// Converts the BaselineShift enum to and from CSS text for the converter base it extends. ToCss
/// maps each of the three named values through Pdf3DRendermode.b and throws ArgumentException for
/// any other value. One TryParse matches the token type that reader.ᜅ() returns, and the other
/// compares a lower-cased string; both yield Baseline, Sub or Super.
/// </summary>
internal class BaselineShiftConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.BaselineShift> {
	public override string ToCss(LanvoDex.General.Paper.Css.Model.BaselineShift value) {
		// The same c is passed as the second argument to each Pdf3DRendermode.b call in this
		// method.
		int c = 15;
		switch (value) {
		case LanvoDex.General.Paper.Css.Model.BaselineShift.Baseline:
			return LanvoDex.Annotations.Pdf3DRendermode.b("", c);
		case LanvoDex.General.Paper.Css.Model.BaselineShift.Sub:
			return LanvoDex.Annotations.Pdf3DRendermode.b("", c);
		case LanvoDex.General.Paper.Css.Model.BaselineShift.Super:
			return LanvoDex.Annotations.Pdf3DRendermode.b("", c);
		// Reached only for a value outside the three named members, such as an integer cast to
		// BaselineShift.
		default:
			throw new System.ArgumentException(LanvoDex.Annotations.Pdf3DRendermode.b("", c));
		}
	}
	public override bool TryParse(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.BaselineShift result) {
		LanvoDex.General.Paper.Css.Parser.TokenType a = reader.ᜅ();
		switch (a) {
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline:
			result = LanvoDex.General.Paper.Css.Model.BaselineShift.Baseline;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSub:
			result = LanvoDex.General.Paper.Css.Model.BaselineShift.Sub;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSuper:
			result = LanvoDex.General.Paper.Css.Model.BaselineShift.Super;
			return true;
		default:
			// An out parameter must be assigned on every path, so Baseline is set as the fallback
			// and false tells the caller that nothing matched.
			result = LanvoDex.General.Paper.Css.Model.BaselineShift.Baseline;
			return false;
		}
	}
	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.BaselineShift result) {
		int c = 17;
		// Input that differs only in letter case compares alike after lowering.
		string a = value.ToLower();
		if (a == LanvoDex.Annotations.Pdf3DRendermode.b("", c)) {
			result = LanvoDex.General.Paper.Css.Model.BaselineShift.Baseline;
			return true;
		}
		if (a == LanvoDex.Annotations.Pdf3DRendermode.b("", c)) {
			result = LanvoDex.General.Paper.Css.Model.BaselineShift.Sub;
			return true;
		}
		if (a == LanvoDex.Annotations.Pdf3DRendermode.b("", c)) {
			result = LanvoDex.General.Paper.Css.Model.BaselineShift.Super;
			return true;
		}
		// Unlike the token-based overload, input that matches none of the three comparisons throws
		// here instead of returning false.
		throw new System.ArgumentException(LanvoDex.Annotations.Pdf3DRendermode.b("", c));
	}
	public BaselineShiftConverter() {
	}
}
