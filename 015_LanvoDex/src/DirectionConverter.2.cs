/*
 * Converts the Direction enum to and from CSS in three ways. ToCss turns a value into its keyword
 * string. TryParse matches a lowered string against keyword strings. TryReadToken maps the value
 * from the reader call to Ltr or Rtl.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class DirectionConverter : EnumConverterBase<Direction>
{
	public override string ToCss(Direction value)
	{
		switch (value)
		{
		case Direction.Ltr:
			return PdfNamedAction.b("%", 13);
		case Direction.Rtl:
			return PdfNamedAction.b("&", 13);
		default:
			throw new ArgumentException(PdfNamedAction.b(";", 13));
		}
	}

	public override bool TryParse(string value, out Direction result)
	{
		string text = value.ToLower();
		if (text == PdfNamedAction.b("$", 15))
		{
			result = Direction.Ltr;
			return true;
		}
		if (text == PdfNamedAction.b("$", 15))
		{
			result = Direction.Rtl;
			return true;
		}
		// Text that matches neither keyword raises ArgumentException instead of returning false.
		throw new ArgumentException(PdfNamedAction.b("!", 15));
	}

	public override bool TryReadToken(TokenReader reader, out Direction result)
	{
		switch (reader.ᜅ())
		{
		case TokenType.KeywordRtl:
			result = Direction.Rtl;
			return true;
		case TokenType.KeywordLtr:
			result = Direction.Ltr;
			return true;
		default:
			// The out parameter must be assigned on every path, so Ltr here only fills it; the
			// false return tells the caller that no direction keyword was read.
			result = Direction.Ltr;
			return false;
		}
	}
}
