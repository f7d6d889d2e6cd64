/*
 * Converts the five voice-balance keywords between enum values, CSS tokens and strings. Formatting
 * lowercases the enum name. Token parsing signals failure by returning false, while string parsing
 * is case-insensitive and throws on unknown text instead.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VoiceBalanceParser : sprើ<VoiceBalance>
{
	public override string ᜀ(VoiceBalance value)
	{
		switch (value)
		{
		case VoiceBalance.Left:
		case VoiceBalance.Center:
		case VoiceBalance.Right:
		case VoiceBalance.Leftwards:
		case VoiceBalance.Rightwards:
			// Example: Leftwards becomes "leftwards", which is the same text the string overload
			// accepts.
			return value.ToString().ToLower();
		default:
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
		}
	}

	public override bool ᜀ(CssTokenReader reader, out VoiceBalance result)
	{
		switch (reader.ᜅ())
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
		default:
			// The out parameter must be assigned, so Left fills it even though false marks the
			// failure.
			result = VoiceBalance.Left;
			return false;
		}
	}

	public override bool ᜀ(string text, out VoiceBalance result)
	{
		// Lowercasing first lets "LEFT" and "Left" both match "left"; a null text throws before
		// any case is tested.
		switch (text.ToLower())
		{
		case "left":
			result = VoiceBalance.Left;
			return true;
		case "center":
			result = VoiceBalance.Center;
			return true;
		case "right":
			result = VoiceBalance.Right;
			return true;
		case "leftwards":
			result = VoiceBalance.Leftwards;
			return true;
		case "rightwards":
			result = VoiceBalance.Rightwards;
			return true;
		default:
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
	}
}
