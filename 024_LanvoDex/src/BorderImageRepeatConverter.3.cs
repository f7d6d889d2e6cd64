/*
 * Converts BorderImageRepeat values to and from text and CSS tokens through three overloads of one
 * CssValueConverter method, which share no state. The formatting overload maps each enum member to
 * a string from PdfNamedAction.b. The text overload lowercases its input and compares it with
 * strings from the same call. The token overload maps keyword token types to members.
 */
#pragma warning disable
internal class BorderImageRepeatConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.BorderImageRepeat> {
	public override string __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Css.Model.BorderImageRepeat value) {
		// Every branch and the exception message pass this same key.
		int key = 18;
		switch (value) {
			case LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Stretch:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Repeat:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Round:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Space:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
		}
		// Reached only for a value outside the four named members, such as an integer cast to the
		// enum.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}
	public override bool __n5feceb66ffc86f38d952786c(string text, out LanvoDex.General.Paper.Css.Model.BorderImageRepeat result) {
		int key = 10;
		// ToLower uses the current culture and throws on null text.
		string lowered = text.ToLower();
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key)) {
			result = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Stretch;
			return true;
		}
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key)) {
			result = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Repeat;
			return true;
		}
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key)) {
			result = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Round;
			return true;
		}
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key)) {
			result = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Space;
			return true;
		}
		// Unmatched text throws here instead of returning false, so this overload only ever
		// returns true.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}
	public override bool __n5feceb66ffc86f38d952786c(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.BorderImageRepeat result) {
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.zcw();
		// The token types are distinct, so testing Repeat before the switch gives the same result
		// as a case inside it.
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeat) {
			result = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Repeat;
			return true;
		}
		switch (tokenType) {
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStretch:
				result = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Stretch;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRound:
				result = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Round;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpace:
				result = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Space;
				return true;
		}
		// An unrecognised token returns false with Stretch, because the out parameter must be
		// assigned on every path.
		result = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Stretch;
		return false;
	}
	public BorderImageRepeatConverter() {
	}
}
