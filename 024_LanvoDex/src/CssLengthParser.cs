/*
 * Turns one CSS token into a CssLength. A number regex takes the leading numeric text from the
 * token, the token's type picks the unit, and later checks handle unitless and zero values. The
 * regex is built once through the token handler registry and kept in a static field that every
 * instance shares. Parse wraps the try-style path and throws CssParseException when it fails.
 */
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CssLengthParser : ValueParser<CssLength>
{
	/// <summary>
	/// Filled on first use by GetNumberRegex and shared by all instances.
	/// </summary>
	private static Regex numberRegex;

	/// <summary>
	/// When true, a token whose type maps to no unit becomes a Number length instead of failing.
	/// </summary>
	private readonly bool parseUnitlessAsNumber;

	public CssLengthParser()
		: this(parseUnitlessAsNumber: false)
	{
	}

	public CssLengthParser(bool parseUnitlessAsNumber)
	{
		this.parseUnitlessAsNumber = parseUnitlessAsNumber;
	}

	private static Regex GetNumberRegex()
	{
		// The first call registers and stores the regex; later calls reuse the stored one.
		return numberRegex ?? (numberRegex = TokenHandlerRegistry.Register(TokenType.Number, TokenHandlerRegistry.Position.ExactlyStarts));
	}

	public override bool TryParse(CssToken token, out CssLength result)
	{
		Match match = GetNumberRegex().Match(token.yjo());
		result = null;
		// If the token text has no leading number, the token is rejected before any unit lookup.
		if (!match.Success)
		{
			return false;
		}
		float num = float.Parse(match.Value, CssLength.jjm);
		TokenType tokenType = token.yjq();
		switch (tokenType)
		{
		case TokenType.ValueEms:
			result = new CssLength(num, CssUnitType.Ems);
			break;
		case TokenType.ValueExs:
			result = new CssLength(num, CssUnitType.Exs);
			break;
		case TokenType.ValuePx:
			result = new CssLength(num, CssUnitType.Px);
			break;
		case TokenType.ValueCm:
			result = new CssLength(num, CssUnitType.Cm);
			break;
		case TokenType.ValueMm:
			result = new CssLength(num, CssUnitType.Mm);
			break;
		case TokenType.ValueIn:
			result = new CssLength(num, CssUnitType.In);
			break;
		case TokenType.ValuePt:
			result = new CssLength(num, CssUnitType.Pt);
			break;
		case TokenType.ValuePc:
			result = new CssLength(num, CssUnitType.Pc);
			break;
		case TokenType.ValueMs:
			result = new CssLength(num, CssUnitType.Ms);
			break;
		case TokenType.ValueS:
			result = new CssLength(num, CssUnitType.S);
			break;
		case TokenType.ValueHz:
			result = new CssLength(num, CssUnitType.Hz);
			break;
		case TokenType.ValueKhz:
			result = new CssLength(num, CssUnitType.Khz);
			break;
		case TokenType.ValuePercent:
			result = new CssLength(num, CssUnitType.Percent);
			break;
		case TokenType.ValueDpi:
			result = new CssLength(num, CssUnitType.Dpi);
			break;
		case TokenType.ValueDpcm:
			result = new CssLength(num, CssUnitType.Dpcm);
			break;
		case TokenType.ValueDppx:
			result = new CssLength(num, CssUnitType.Dppx);
			break;
		// These types leave result null, so they fail unless parseUnitlessAsNumber is set.
		case TokenType.ValueDeg:
		case TokenType.ValueRad:
		case TokenType.ValueGrad:
		case TokenType.ValueDimension:
			break;
		}
		// This check runs before the zero rule below. With the flag set, a plain "12" stays Number
		// 12 instead of becoming 12px.
		if (parseUnitlessAsNumber && result == null)
		{
			result = new CssLength(num, CssUnitType.Number);
			return true;
		}
		// This covers a Number token, or a result whose jjp() returns 0. A non-zero value becomes
		// pixels and zero becomes Number: with the flag off, "12" gives 12px and "0" gives Number
		// 0.
		if (token.yjq() == TokenType.Number || (result != null && result.jjp() == 0f))
		{
			if (num != 0f)
			{
				result = new CssLength(num, CssUnitType.Px);
			}
			else
			{
				result = new CssLength(0f, CssUnitType.Number);
			}
		}
		return result != null;
	}

	public override CssLength Parse(CssToken token)
	{
		CssLength result;
		// Any failure of the underlying attempt is raised as an exception that carries the token.
		if (!__n5feceb66ffc86f38d952786c(token, out result))
		{
			throw new CssParseException(token);
		}
		return result;
	}
}
