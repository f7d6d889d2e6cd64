using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VoiceBalanceConverter : ValueConverter<VoiceBalance>
{
	public override string Serialize(VoiceBalance balance)
	{
		// Each of the five balance values maps to its own text from DecryptString with key 7. Any
		// other value throws an ArgumentException.
		switch (balance)
		{
		case VoiceBalance.Left:
			return LanvoDex.Actions.PdfNamedAction.DecryptString("", 7);
		case VoiceBalance.Center:
			return LanvoDex.Actions.PdfNamedAction.DecryptString("", 7);
		case VoiceBalance.Right:
			return LanvoDex.Actions.PdfNamedAction.DecryptString("", 7);
		case VoiceBalance.Leftwards:
			return LanvoDex.Actions.PdfNamedAction.DecryptString("", 7);
		case VoiceBalance.Rightwards:
			return LanvoDex.Actions.PdfNamedAction.DecryptString("", 7);
		default:
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
		}
	}

	public override bool TryParseToken(Descriptor token, out VoiceBalance balance)
	{
		// The five keyword token types map to the same five values. An unknown token sets Left as
		// a placeholder and returns false, so callers must check the result.
		switch (token.GetTokenType())
		{
		case TokenType.KeywordLeft:
			balance = VoiceBalance.Left;
			return true;
		case TokenType.KeywordCenter:
			balance = VoiceBalance.Center;
			return true;
		case TokenType.KeywordRight:
			balance = VoiceBalance.Right;
			return true;
		case TokenType.KeywordLeftwards:
			balance = VoiceBalance.Leftwards;
			return true;
		case TokenType.KeywordRightwards:
			balance = VoiceBalance.Rightwards;
			return true;
		default:
			balance = VoiceBalance.Left;
			return false;
		}
	}

	public override bool TryParseText(string input, out VoiceBalance balance)
	{
		// Lowercasing first makes the comparison case-insensitive.
		string text = input.ToLower();
		// The checks run in the order Left, Center, Right, Leftwards, Rightwards, and the first
		// match wins.
		if (LanvoDex.Actions.PdfNamedAction.DecryptString("", 14) == text)
		{
			balance = VoiceBalance.Left;
			return true;
		}
		if (LanvoDex.Actions.PdfNamedAction.DecryptString("", 14) == text)
		{
			balance = VoiceBalance.Center;
			return true;
		}
		if (LanvoDex.Actions.PdfNamedAction.DecryptString("", 14) == text)
		{
			balance = VoiceBalance.Right;
			return true;
		}
		if (LanvoDex.Actions.PdfNamedAction.DecryptString("", 14) == text)
		{
			balance = VoiceBalance.Leftwards;
			return true;
		}
		if (LanvoDex.Actions.PdfNamedAction.DecryptString("", 14) == text)
		{
			balance = VoiceBalance.Rightwards;
			return true;
		}
		// Unlike TryParseToken, text that matches nothing throws an ArgumentException instead of
		// returning false.
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
	}
}
