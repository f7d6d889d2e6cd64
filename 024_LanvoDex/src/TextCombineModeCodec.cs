/*
 * Converts the CSS text-combine modes Auto, Compress, UseGlyphs and NoCompress to and from text.
 * Serialize maps each mode to a fixed string, and TryParse accepts either a raw string or the
 * current token of a CSS token reader. The string path throws on unknown input, while the token
 * path returns false and leaves the result as Auto.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class TextCombineModeCodec : EnumCodecBase<LanvoDex.General.Paper.Css.Model.TextCombineMode>
{
	public override string Serialize(TextCombineMode value)
	{
		switch (value)
		{
		case TextCombineMode.Compress:
			return PdfNamedAction.b("", 15);
		case TextCombineMode.UseGlyphs:
			return PdfNamedAction.b("", 15);
		case TextCombineMode.NoCompress:
			return PdfNamedAction.b("", 15);
		case TextCombineMode.Auto:
			return PdfNamedAction.b("", 15);
		}

		// Any value outside the four listed modes throws ArgumentException.
		throw new ArgumentException(PdfNamedAction.b("", 15));
	}

	public override bool TryParse(string value, out TextCombineMode result)
	{
		// Lowercased so matching ignores case; the keyword strings are then tried in order, and
		// the first equal one decides the result.
		string text = value.ToLower();
		if (text == PdfNamedAction.b("", 0))
		{
			result = TextCombineMode.Auto;
			return true;
		}

		if (text == PdfNamedAction.b("", 0))
		{
			result = TextCombineMode.Compress;
			return true;
		}

		if (text == PdfNamedAction.b("", 0))
		{
			result = TextCombineMode.UseGlyphs;
			return true;
		}

		if (text == PdfNamedAction.b("", 0))
		{
			result = TextCombineMode.NoCompress;
			return true;
		}

		// Reached when no keyword string matches; the method throws instead of returning false.
		throw new ArgumentException(PdfNamedAction.b("", 0));
	}

	public override bool TryParse(CssTokenReader reader, out TextCombineMode result)
	{
		// Only the four keyword token types are accepted; any other token type falls through to
		// the false return.
		switch (reader.CurrentType)
		{
		case TokenType.KeywordUseGlyphs:
			result = TextCombineMode.UseGlyphs;
			return true;
		case TokenType.KeywordAuto:
			result = TextCombineMode.Auto;
			return true;
		case TokenType.KeywordNoCompress:
			result = TextCombineMode.NoCompress;
			return true;
		case TokenType.KeywordCompress:
			result = TextCombineMode.Compress;
			return true;
		}

		// Auto is only a placeholder for the out parameter; callers must rely on the false return,
		// and the reader position is left unchanged.
		result = TextCombineMode.Auto;
		return false;
	}

	public TextCombineModeCodec()
	{ }
}
