/*
 * Converts between VoiceBalance and its CSS keyword. Format maps each member to a string,
 * TryParseToken maps keyword token types, and TryParseText compares lowercased text with the
 * keyword strings.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VoiceBalanceConverter : KeywordConverter<VoiceBalance>
{
	public override string Format(VoiceBalance value)
	{
		switch (value)
		{
			case VoiceBalance.Left:
				return sproxy_m139956259973956();
			case VoiceBalance.Center:
				return sproxy_m139956259974160();
			case VoiceBalance.Right:
				return sproxy_m139956259974364();
			case VoiceBalance.Leftwards:
				return sproxy_m139956259974568();
			case VoiceBalance.Rightwards:
				return sproxy_m139956259974740();
			// Any value other than the five named members throws.
			default:
				throw new ArgumentException(
					sproxy_m139956259974876());
		}
	}

	public override bool TryParseToken(
		CssToken token,
		out VoiceBalance result)
	{
		switch (token.GetTokenType())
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
		// An unmatched token returns false, with Left only as a placeholder out value.
		result = VoiceBalance.Left;
		return false;
	}

	public override bool TryParseText(
		string text,
		out VoiceBalance result)
	{
		// Lowercasing with the current culture makes the comparisons below case-insensitive.
		string lowered = text.ToLower();
		if (lowered == sproxy_m139956259973908())
		{
			result = VoiceBalance.Left;
			return true;
		}
		if (lowered == sproxy_m139956259974964())
		{
			result = VoiceBalance.Center;
			return true;
		}
		if (lowered == sproxy_m139956259974828())
		{
			result = VoiceBalance.Right;
			return true;
		}
		if (lowered == sproxy_m139956259974528())
		{
			result = VoiceBalance.Leftwards;
			return true;
		}
		if (lowered == sproxy_m139956259974696())
		{
			result = VoiceBalance.Rightwards;
			return true;
		}
		// Unlike TryParseToken, text that matches no keyword throws instead of returning false.
		throw new ArgumentException(
			sproxy_m139956259973200());
	}
}
