/*
 * Converts the TextHeight enum to and from the CSS keywords auto, font-size, text-size and
 * max-size, accepting plain strings or parser tokens. Convert throws ArgumentException for any
 * value outside those four.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextHeightConverter : ConverterBase<TextHeight>
{
	public override string Convert(TextHeight value)
	{
		switch (value)
		{
			case TextHeight.Auto: return "auto";
			case TextHeight.FontSize: return "font-size";
			case TextHeight.TextSize: return "text-size";
			case TextHeight.MaxSize: return "max-size";
			default: throw new ArgumentException("value");
		}
	}

	public override bool TryParse(string value, out TextHeight h)
	{
		// The text is lowercased first, so "AUTO" matches. Unknown text throws ArgumentException
		// instead of returning false, and a null string throws on ToLower.
		switch (value.ToLower())
		{
			case "auto": h = TextHeight.Auto; return true;
			case "font-size": h = TextHeight.FontSize; return true;
			case "text-size": h = TextHeight.TextSize; return true;
			case "max-size": h = TextHeight.MaxSize; return true;
			default: throw new ArgumentException("value");
		}
	}

	public override bool TryParse(CssToken token, out TextHeight h)
	{
		switch (token.Type)
		{
			case TokenType.KeywordFontSize: h = TextHeight.FontSize; return true;
			case TokenType.KeywordTextSize: h = TextHeight.TextSize; return true;
			case TokenType.KeywordMaxSize: h = TextHeight.MaxSize; return true;
			case TokenType.KeywordAuto: h = TextHeight.Auto; return true;
			// Any other token type fails by returning false, leaving Auto as the placeholder
			// value.
			default: h = TextHeight.Auto; return false;
		}
	}
}
