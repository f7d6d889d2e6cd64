/*
 * Converts the voice-balance property between the VoiceBalance enum, CSS keyword text and parsed
 * tokens. It covers five keywords: left, center, right, leftwards and rightwards.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// voice-balance
/// </summary>
internal class VoiceBalanceConverter : CssPropertyParser<VoiceBalance>
{
	#region ICssPropertyParser Members

	/// <summary>
	/// Maps each enum member to its CssValue string. Any other value, such as a cast integer,
	/// throws ArgumentException.
	/// </summary>
	public override string ToCssString(VoiceBalance orig)
	{
		switch (orig)
		{
			case VoiceBalance.Left:
				return CssValue.Left;

			case VoiceBalance.Center:
				return CssValue.Center;

			case VoiceBalance.Right:
				return CssValue.Right;

			case VoiceBalance.Leftwards:
				return CssValue.Leftwards;

			case VoiceBalance.Rightwards:
				return CssValue.Rightwards;

			default:
				throw new ArgumentException(CssValue.Left);
		}
	}

	/// <summary>
	/// Reports failure by returning false while still assigning Left to the out parameter.
	/// </summary>
	public override bool TryParseTokens(Argument expr, out VoiceBalance validValue)
	{
		switch (expr.Term)
		{
			case TokenType.KeywordLeft:
				validValue = VoiceBalance.Left;
				return true;

			case TokenType.KeywordCenter:
				validValue = VoiceBalance.Center;
				return true;

			case TokenType.KeywordRight:
				validValue = VoiceBalance.Right;
				return true;

			case TokenType.KeywordLeftwards:
				validValue = VoiceBalance.Leftwards;
				return true;

			case TokenType.KeywordRightwards:
				validValue = VoiceBalance.Rightwards;
				return true;

			default:
				validValue = VoiceBalance.Left;
				return false;
		}
	}

	public override bool TryParseText(string orig, out VoiceBalance validValue)
	{
		string lower;

		// Lower-casing first makes matching case-insensitive, so LEFT and Left both yield Left. A
		// null orig throws at ToLower.
		switch (lower = orig.ToLower())
		{
			case CssValue.Left:
				validValue = VoiceBalance.Left;
				return true;

			case CssValue.Center:
				validValue = VoiceBalance.Center;
				return true;

			case CssValue.Right:
				validValue = VoiceBalance.Right;
				return true;

			case CssValue.Leftwards:
				validValue = VoiceBalance.Leftwards;
				return true;

			case CssValue.Rightwards:
				validValue = VoiceBalance.Rightwards;
				return true;

			// Unrecognized text throws ArgumentException rather than returning false, unlike
			// TryParseTokens.
			default:
				throw new ArgumentException(CssValue.Left);
		}
	}

	#endregion
}
