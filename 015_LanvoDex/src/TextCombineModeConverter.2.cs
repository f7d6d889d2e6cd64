/// <summary>
/// Converts TextCombineMode values to and from the strings produced by PdfNamedAction.b and the
/// parser's keyword tokens. ToText handles Auto, Compress, NoCompress and UseGlyphs and throws
/// ArgumentException for any other value. The string TryParse lowercases its input with the current
/// culture and tests it in the order Auto, Compress, UseGlyphs, NoCompress, so the first equal
/// string decides the result; input that matches none of them throws ArgumentException instead of
/// returning false. The token TryParse switches on reader.ᜅ(), maps the four keyword token types to
/// their modes and returns true, and for any other token sets mode to Auto and returns false, so
/// callers must check the result before using mode.
/// </summary>
internal class TextCombineModeConverter : sprᴊ<LanvoDex.General.Paper.Css.Model.TextCombineMode> {
	public override string ToText(LanvoDex.General.Paper.Css.Model.TextCombineMode mode) {
		switch (mode) {
		default:
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
		case LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto:
			return LanvoDex.Actions.PdfNamedAction.b("", 19);
		case LanvoDex.General.Paper.Css.Model.TextCombineMode.Compress:
			return LanvoDex.Actions.PdfNamedAction.b("", 19);
		case LanvoDex.General.Paper.Css.Model.TextCombineMode.NoCompress:
			return LanvoDex.Actions.PdfNamedAction.b("", 19);
		case LanvoDex.General.Paper.Css.Model.TextCombineMode.UseGlyphs:
			return LanvoDex.Actions.PdfNamedAction.b("", 19);
		}
	}

	public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.TextCombineMode mode) {
		string a;
		if ((a = text.ToLower()) != null) {
            if (a == LanvoDex.Actions.PdfNamedAction.b("", 13)) {
                mode = LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto;
                return true;
            }
			if (a == LanvoDex.Actions.PdfNamedAction.b("", 13)) {
				mode = LanvoDex.General.Paper.Css.Model.TextCombineMode.Compress;
		        return true;
			}
            if (a == LanvoDex.Actions.PdfNamedAction.b("", 13)) {
                mode = LanvoDex.General.Paper.Css.Model.TextCombineMode.UseGlyphs;
                return true;
            }
            if (a == LanvoDex.Actions.PdfNamedAction.b("", 13)) {
                mode = LanvoDex.General.Paper.Css.Model.TextCombineMode.NoCompress;
                return true;
            }
		}
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13));
	}

	public override bool TryParse(TokenReader reader, out LanvoDex.General.Paper.Css.Model.TextCombineMode mode) {
        switch (reader.ᜅ())
        {
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCompress:
				mode = LanvoDex.General.Paper.Css.Model.TextCombineMode.Compress;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
				mode = LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUseGlyphs:
				mode = LanvoDex.General.Paper.Css.Model.TextCombineMode.UseGlyphs;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoCompress:
				mode = LanvoDex.General.Paper.Css.Model.TextCombineMode.NoCompress;
				return true;
			default:
				break;
        }
        mode = LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto;
        return false;
	}
}
