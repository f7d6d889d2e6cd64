/// <summary>
/// Converts TextCombineMode to and from its token and text forms for Auto, Compress, UseGlyphs and
/// NoCompress. Format takes strings from PdfNamedAction.b with key 15, and the text TryParse
/// compares against strings from key 13. The token TryParse maps keyword token kinds directly.
/// </summary>
internal class TextCombineModeConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.TextCombineMode>
{
	public override string Format(LanvoDex.General.Paper.Css.Model.TextCombineMode value)
	{
		int key = 15;
		// A value outside the four named cases throws ArgumentException.
		switch (value)
		{
			case LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case LanvoDex.General.Paper.Css.Model.TextCombineMode.Compress:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case LanvoDex.General.Paper.Css.Model.TextCombineMode.UseGlyphs:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case LanvoDex.General.Paper.Css.Model.TextCombineMode.NoCompress:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			default:
				throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
	}

	public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.TextCombineMode result)
	{
		int key = 13;
		// Input is lowercased before comparing, so matching ignores case; a null text throws at
		// this call.
		string lowered = text.ToLower();
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto;
			return true;
		}
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = LanvoDex.General.Paper.Css.Model.TextCombineMode.Compress;
			return true;
		}
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = LanvoDex.General.Paper.Css.Model.TextCombineMode.UseGlyphs;
			return true;
		}
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = LanvoDex.General.Paper.Css.Model.TextCombineMode.NoCompress;
			return true;
		}
		// No match throws ArgumentException, so a return from this overload is always true.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}

	public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.TextCombineMode result)
	{
		// Only the four keyword token kinds map; a string token or any other kind falls to the
		// default case.
		switch (token.Kind)
		{
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
				result = LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCompress:
				result = LanvoDex.General.Paper.Css.Model.TextCombineMode.Compress;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUseGlyphs:
				result = LanvoDex.General.Paper.Css.Model.TextCombineMode.UseGlyphs;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoCompress:
				result = LanvoDex.General.Paper.Css.Model.TextCombineMode.NoCompress;
				return true;
			// Unknown token kinds return false with result set to Auto, since the out parameter
			// must be assigned.
			default:
				result = LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto;
				return false;
		}
	}

	/// <summary>
	/// The class holds no state; each method works only from its arguments.
	/// </summary>
	public TextCombineModeConverter()
	{
	}
}
