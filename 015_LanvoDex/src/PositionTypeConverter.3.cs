/*
 * Converts PositionType values to and from CSS text. ToCssString picks a PdfNamedAction.b string
 * per enum member. TryParseString lowercases its input with ToLower, which follows the current
 * culture, then tests it against those strings in turn. TryParseToken maps the reader's current
 * keyword token instead. None of the methods keep state between calls.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Actions;

internal class PositionTypeConverter : EnumValueConverter<PositionType>
{
	public override string ToCssString(PositionType val)
	{
		switch (val)
		{
			case PositionType.Static:
				return PdfNamedAction.b("逺ꈼ躾뜀㸂", 6);
			case PositionType.Relative:
				return PdfNamedAction.b("逺ꈼ躾뜀㸂", 6);
			case PositionType.Absolute:
				return PdfNamedAction.b("逺ꈼ躾뜀㸂", 6);
			case PositionType.Fixed:
				return PdfNamedAction.b("逺ꈼ躾뜀㸂", 6);
			default:
				throw new ArgumentException(PdfNamedAction.b("逺ꈼ躾뜀㸂", 6));
		}
	}

	/// <summary>
	/// Text is lowercased once in the first test and reused by the rest, so that test must stay
	/// first. No match throws ArgumentException rather than returning false.
	/// </summary>
	public override bool TryParseString(string val, out PositionType result)
	{
		string text;
		if (PdfNamedAction.b("逺ꈼ躾뜀㸂", 15) == (text = val.ToLower()))
		{
			result = PositionType.Absolute;
			return true;
		}
		if (PdfNamedAction.b("逺ꈼ躾뜀㸂", 15) == text)
		{
			result = PositionType.Fixed;
			return true;
		}
		if (PdfNamedAction.b("逺ꈼ躾뜀㸂", 15) == text)
		{
			result = PositionType.Relative;
			return true;
		}
		if (PdfNamedAction.b("逺ꈼ躾뜀㸂", 15) == text)
		{
			result = PositionType.Static;
			return true;
		}
		throw new ArgumentException(PdfNamedAction.b("逺ꈼ躾뜀㸂", 15));
	}

	/// <summary>
	/// Inspects only the current token without consuming it. An unrecognised type returns false and
	/// leaves result at Static.
	/// </summary>
	public override bool TryParseToken(TokenReader list, out PositionType result)
	{
		TokenType tokenType = list.CurrentType();
		switch (tokenType)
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
		default:
			result = PositionType.Static;
			return false;
		}
	}
}
