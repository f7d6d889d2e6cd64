/*
 * Parses a CSS component value into a CssAngle that holds a number and a unit. TryParse matches
 * the number at the start of the value's text, parses it with CssAngle.ixi, and picks the unit
 * from the value's token type. Parse wraps TryParse and throws CssParseException when it fails.
 * The allowUnitless flag, fixed at construction, decides whether a value with no mapped unit still
 * succeeds.
 */
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class NumberParser : ValueParserBase<CssAngle>
{
	private static Regex numberRegex;

	private readonly bool allowUnitless;

	public NumberParser() : this(false)
	{
	}

	public NumberParser(bool allowUnitless)
	{
		this.allowUnitless = allowUnitless;
	}

	private static Regex NumberRegex
	{
		get
		{
			// Built on first use and then shared by every instance through the static field.
			return numberRegex ?? (numberRegex = RegexFactory.qvo(TokenType.Number, RegexFactory.Position.ExactlyStarts));
		}
	}

	public override bool TryParse(ComponentValue value, out CssAngle result)
	{
		Match match = NumberRegex.Match(value.wjp());
		result = null;
		if (!match.Success)
		{
			return false;
		}
		float number = float.Parse(match.Value, CssAngle.ixi);
		TokenType type = value.wjr();
		switch (type)
		{
		case TokenType.ValueEms:
			result = new CssAngle(number, CssUnitType.Ems);
			break;
		case TokenType.ValueExs:
			result = new CssAngle(number, CssUnitType.Exs);
			break;
		case TokenType.ValuePx:
			result = new CssAngle(number, CssUnitType.Px);
			break;
		case TokenType.ValueCm:
			result = new CssAngle(number, CssUnitType.Cm);
			break;
		case TokenType.ValueMm:
			result = new CssAngle(number, CssUnitType.Mm);
			break;
		case TokenType.ValueIn:
			result = new CssAngle(number, CssUnitType.In);
			break;
		case TokenType.ValuePt:
			result = new CssAngle(number, CssUnitType.Pt);
			break;
		case TokenType.ValuePc:
			result = new CssAngle(number, CssUnitType.Pc);
			break;
		// Deg, rad, grad and generic dimensions leave result null, so they fail unless
		// allowUnitless is set.
		case TokenType.ValueDeg:
		case TokenType.ValueRad:
		case TokenType.ValueGrad:
		case TokenType.ValueDimension:
			break;
		case TokenType.ValueMs:
			result = new CssAngle(number, CssUnitType.Ms);
			break;
		case TokenType.ValueS:
			result = new CssAngle(number, CssUnitType.S);
			break;
		case TokenType.ValueHz:
			result = new CssAngle(number, CssUnitType.Hz);
			break;
		case TokenType.ValueKhz:
			result = new CssAngle(number, CssUnitType.Khz);
			break;
		case TokenType.ValuePercent:
			result = new CssAngle(number, CssUnitType.Percent);
			break;
		case TokenType.ValueDpi:
			result = new CssAngle(number, CssUnitType.Dpi);
			break;
		case TokenType.ValueDpcm:
			result = new CssAngle(number, CssUnitType.Dpcm);
			break;
		case TokenType.ValueDppx:
			result = new CssAngle(number, CssUnitType.Dppx);
			break;
		}
		// With allowUnitless, any token type left unmapped, angle units included, succeeds as a
		// unitless number and returns before the zero handling below.
		if (allowUnitless && result == null)
		{
			result = new CssAngle(number, CssUnitType.Number);
			return true;
		}
		// A bare Number token, or a mapped result whose ixl() is 0, is rewritten here: for example
		// 12 becomes 12 px, while 0 becomes a unitless 0.
		if (type == TokenType.Number || (result != null && result.ixl() == 0f))
		{
			if (number != 0f)
			{
				result = new CssAngle(number, CssUnitType.Px);
			}
			else
			{
				result = new CssAngle(0f, CssUnitType.Number);
			}
		}
		// Reaching here with null means no unit was mapped and unitless values are not allowed.
		return result != null;
	}

	public override CssAngle Parse(ComponentValue value)
	{
		CssAngle result;
		if (!TryParse(value, out result))
		{
			throw new CssParseException(value);
		}
		return result;
	}
}
