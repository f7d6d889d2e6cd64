/*
 * Converts between VoiceBalance values and their CSS forms. ToText turns each of the five values
 * into a string, TryParseToken maps keyword token types to values, and TryParseText compares
 * lower-cased text against the keyword strings. The two parse methods handle unknown input
 * differently, as noted below.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// 声道平衡值转换器。
/// </summary>
internal class VoiceBalanceParser : EnumConverterBase<VoiceBalance>
{
	public override string ToText(VoiceBalance value)
	{
		// Any value outside the five named cases, such as an integer cast to the enum, throws
		// ArgumentException.
		switch (value)
		{
			case VoiceBalance.Left:
				return PdfNamedAction.b("", 15);
			case VoiceBalance.Center:
				return PdfNamedAction.b("", 15);
			case VoiceBalance.Right:
				return PdfNamedAction.b("", 15);
			case VoiceBalance.Leftwards:
				return PdfNamedAction.b("", 15);
			case VoiceBalance.Rightwards:
				return PdfNamedAction.b("", 15);
			default:
				throw new ArgumentException(PdfNamedAction.b("", 15));
		}
	}

	public override bool TryParseToken(CssTokenReader token, out VoiceBalance result)
	{
		// Only these five keyword token types succeed; any other token returns false.
		switch (token.Type)
		{
			case TokenType.KeywordLeft:
				result = VoiceBalance.Left;
				return true;
			case TokenType.KeywordCenter:
				result = VoiceBalance.Center;
				return true;
			case TokenType.KeywordRight:
				result = VoiceBalance.Right;
				return true;
			case TokenType.KeywordLeftwards:
				result = VoiceBalance.Leftwards;
				return true;
			case TokenType.KeywordRightwards:
				result = VoiceBalance.Rightwards;
				return true;
		}
		// The out parameter must be assigned, so Left is returned as a placeholder together with
		// false.
		result = VoiceBalance.Left;
		return false;
	}

	public override bool TryParseText(string value, out VoiceBalance result)
	{
		// Lower-casing makes the match case-insensitive, and a null value throws before any
		// comparison.
		string text = value.ToLower();
		// The checks run in a fixed order and the first string that matches decides the result.
		if (text == PdfNamedAction.b("", 15))
		{
			result = VoiceBalance.Left;
			return true;
		}
		if (text == PdfNamedAction.b("", 15))
		{
			result = VoiceBalance.Center;
			return true;
		}
		if (text == PdfNamedAction.b("", 15))
		{
			result = VoiceBalance.Right;
			return true;
		}
		if (text == PdfNamedAction.b("", 15))
		{
			result = VoiceBalance.Leftwards;
			return true;
		}
		if (text == PdfNamedAction.b("", 15))
		{
			result = VoiceBalance.Rightwards;
			return true;
		}
		// Unlike TryParseToken, text that matches nothing throws instead of returning false.
		throw new ArgumentException(PdfNamedAction.b("", 15));
	}
}
