/*
 * Turns one CSS token into an angle: the number at the start of the token's raw text becomes the
 * magnitude, and the token's type picks degrees, radians or gradians. Parse is the throwing form
 * of TryParse.
 */
using System;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class AngleParser : IParser<CssLength2>
{
	public override bool TryParse(CssToken token, out CssLength2 result)
	{
		float value = default(float);
		TokenType type = default(TokenType);
		Match match = NumberPattern().Match(token.RawText());
		// A raw text with no number match returns false with a null result.
		result = null;
		if (match.Success)
		{
			// Parsed with CssLength2.culture rather than the current thread culture.
			value = float.Parse(match.Value, CssLength2.culture);
			type = token.Type();
			// Any other token type leaves result null, so a number with a non-angle type still
			// fails.
			switch (type)
			{
			case TokenType.ValueDeg:
				result = new CssLength2(value, CssUnitType.Deg);
				break;
			case TokenType.ValueRad:
				result = new CssLength2(value, CssUnitType.Rad);
				break;
			case TokenType.ValueGrad:
				result = new CssLength2(value, CssUnitType.Grad);
				break;
			}
		}
		return result != null;
	}

	public override CssLength2 Parse(CssToken token)
	{
		CssLength2 result = default(CssLength2);
		if (TryParse(token, out result))
		{
			return result;
		}
		throw new CssUnexpectedTokenException(token);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private static Regex NumberPattern()
	{
		// Built on first call and cached in numberPattern for later calls.
		return numberPattern ?? (numberPattern = TokenPatterns.CreatePattern(TokenType.Number, TokenPatterns.Position.ExactlyStarts));
	}
}
