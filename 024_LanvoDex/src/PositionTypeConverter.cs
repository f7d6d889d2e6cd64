/*
 * Converts PositionType values to and from their text form and CSS tokens, as a CssValueConverter.
 * ToText picks a string from PdfNamedAction.b for each of the four members. TryParseText
 * lowercases the input and compares it against strings from the same source. TryParseToken maps
 * the reader's current token type without looking at any text.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PositionTypeConverter : CssValueConverter<PositionType>
{
	public override string ToText(PositionType value)
	{
		switch (value)
		{
		case PositionType.Static:
			return PdfNamedAction.b("", 8);
		case PositionType.Relative:
			return PdfNamedAction.b("", 8);
		case PositionType.Absolute:
			return PdfNamedAction.b("", 8);
		case PositionType.Fixed:
			return PdfNamedAction.b("", 8);
		default:
			// Any value outside the four named members, such as a cast integer, throws instead of
			// producing text.
			throw new ArgumentException(PdfNamedAction.b("", 8));
		}
	}

	public override bool TryParseText(string value, out PositionType result)
	{
		// Lowercasing makes the match case-insensitive; a null value throws here before any
		// comparison runs.
		string text = value.ToLower();
		if (text != null)
		{
			if (text == PdfNamedAction.b("", 6))
			{
				result = PositionType.Absolute;
				return true;
			}
			if (text == PdfNamedAction.b("", 6))
			{
				result = PositionType.Fixed;
				return true;
			}
			if (text == PdfNamedAction.b("", 6))
			{
				result = PositionType.Relative;
				return true;
			}
			if (text == PdfNamedAction.b("", 6))
			{
				result = PositionType.Static;
				return true;
			}
		}
		// Input that matches no branch throws ArgumentException, so no path in this method returns
		// false.
		throw new ArgumentException(PdfNamedAction.b("", 6));
	}

	public override bool TryParseToken(TokenReader reader, out PositionType result)
	{
		switch (reader.GetTokenType())
		{
		case TokenType.KeywordStatic:
			result = PositionType.Static;
			return true;
		case TokenType.KeywordRelative:
			result = PositionType.Relative;
			return true;
		case TokenType.KeywordAbsolute:
			result = PositionType.Absolute;
			return true;
		case TokenType.KeywordFixed:
			result = PositionType.Fixed;
			return true;
		// Unrecognized token types return false with result set to Static, since an out parameter
		// must be assigned on every path.
		default:
			result = PositionType.Static;
			return false;
		}
	}
}
