/*
 * Reads a CSS angle from the current token: the leading number comes from the token's raw text and
 * the unit is chosen from the token type. Parse wraps TryParse and throws a CssParseException when
 * no angle results.
 */
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AngleParser : ValueParser<CssAngle>
{
	private static Regex numberRegex;

	private static Regex NumberRegex
	{
		get
		{
			// The regex is looked up once, on first use, and kept in the static field for later
			// calls.
			return numberRegex ?? (numberRegex = CssRegexCache.GetRegex(TokenType.Number, CssRegexCache.Position.ExactlyStarts));
		}
	}

	public override bool TryParse(TokenReader reader, out CssAngle angle)
	{
		Match match = NumberRegex.Match(reader.GetRawText());
		angle = null;
		if (!match.Success)
		{
			return false;
		}
		// CssAngle.NumberFormat is used instead of the current culture, so the decimal separator
		// does not vary by machine.
		float num = float.Parse(match.Value, CssAngle.NumberFormat);
		TokenType token = reader.GetTokenType();
		switch (token)
		{
		case TokenType.ValueDeg:
			angle = new CssAngle(num, CssUnitType.Deg);
			break;
		case TokenType.ValueRad:
			angle = new CssAngle(num, CssUnitType.Rad);
			break;
		case TokenType.ValueGrad:
			angle = new CssAngle(num, CssUnitType.Grad);
			break;
		}
		// Any other token type leaves angle null, so "45px" fails even though its number matched,
		// while "45deg" as ValueDeg gives CssAngle(45, Deg).
		return angle != null;
	}

	public override CssAngle Parse(TokenReader reader)
	{
		if (!TryParse(reader, out CssAngle angle))
		{
			throw new CssParseException(reader);
		}
		return angle;
	}
}
