using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#region Nested Types

internal class VoiceBalanceSerializer : sprᴉ<VoiceBalance>
{
	#region Methods

	/// <summary>
	/// Converts a value to a string
	/// </summary>
	/// <param name="value">Balance value</param>
	/// <returns>CSS value</returns>
	public override string Format(VoiceBalance value)
	{
		switch (value)
		{
			case VoiceBalance.Left:
				return PdfNamedAction.b("", 4);
			case VoiceBalance.Center:
				return PdfNamedAction.b("", 4);
			case VoiceBalance.Right:
				return PdfNamedAction.b("", 4);
			case VoiceBalance.Leftwards:
				return PdfNamedAction.b("", 4);
			case VoiceBalance.Rightwards:
				return PdfNamedAction.b("", 4);
		}

		throw new ArgumentException(PdfNamedAction.b("", 4));
	}

	/// <summary>
	/// Converts tokens to a value
	/// </summary>
	/// <param name="token">Tokens</param>
	/// <param name="result">Balance value</param>
	/// <returns>Conversion result</returns>
	public override bool TryParseToken(TokenReader token, out VoiceBalance result)
	{
		switch (token.ᜅ())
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

	/// <summary>
	/// Converts a string value to corresponding <see cref="VoiceBalance"/> value
	/// </summary>
	/// <param name="value">String value</param>
	/// <param name="result">Balance value</param>
	/// <returns>If the conversion was successful - returns <c>true</c>. Otherwise - <c>false</c></returns>
	public override bool TryParse(string value, out VoiceBalance result)
	{
		var text = value.ToLower();
		if (text == PdfNamedAction.b("", 4))
		{
			result = VoiceBalance.Left;
			return true;
		}
		if (text == PdfNamedAction.b("", 4))
		{
			result = VoiceBalance.Center;
			return true;
		}
		if (text == PdfNamedAction.b("", 4))
		{
			result = VoiceBalance.Right;
			return true;
		}
		if (text == PdfNamedAction.b("", 4))
		{
			result = VoiceBalance.Leftwards;
			return true;
		}
		if (text == PdfNamedAction.b("", 4))
		{
			result = VoiceBalance.Rightwards;
			return true;
		}

		throw new ArgumentException(PdfNamedAction.b("", 4));
	}

	#endregion Methods
}

#endregion Nested Types
