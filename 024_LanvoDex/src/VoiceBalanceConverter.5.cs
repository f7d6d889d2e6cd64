/*
 * Converts VoiceBalance values to and from text and CSS tokens. Format returns a looked-up string
 * for each of the five values, TryParseTokens maps keyword tokens, and TryParseText compares
 * lowered text against looked-up strings.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class VoiceBalanceConverter : sprើ<VoiceBalance>
{
	public override string Format(VoiceBalance value)
	{
		int key = 12;
		switch (value)
		{
			case VoiceBalance.Left:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case VoiceBalance.Center:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case VoiceBalance.Right:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case VoiceBalance.Leftwards:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case VoiceBalance.Rightwards:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			// A value outside the five named members throws ArgumentException.
			default:
				throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
	}

	public override bool TryParseTokens(TokenStream tokens, out VoiceBalance result)
	{
		switch (tokens.ᜅ())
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

		result = VoiceBalance.Left;
		return false;
	}

	public override bool TryParseText(string text, out VoiceBalance result)
	{
		int key = 3;
		// ToLower uses the current culture; a null text throws NullReferenceException at this
		// call.
		string lowered = text.ToLower();
		if (lowered != null)
		{
			// Checks run in order and the first match wins.
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				result = VoiceBalance.Left;
				return true;
			}
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				result = VoiceBalance.Center;
				return true;
			}
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				result = VoiceBalance.Right;
				return true;
			}
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				result = VoiceBalance.Leftwards;
				return true;
			}
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				result = VoiceBalance.Rightwards;
				return true;
			}
		}

		// Unlike TryParseTokens, unmatched text throws ArgumentException instead of returning
		// false.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}
}
