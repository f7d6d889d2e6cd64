/*
 * Turns a CSS component value into a CssNumber: a cached regex takes the leading number from the
 * value's text, the token type picks the unit, and plain numbers are then kept unitless or read as
 * pixels depending on the flag given at construction. Parse wraps TryParse and throws
 * InvalidValueException when it fails.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Text.RegularExpressions;

internal partial class NumericValueParser : ValueParser<CssNumber>
{
	/// <summary>
	/// Builds the number regex on first use and keeps it in anmv for later calls.
	/// </summary>
	private static Regex GetNumberRegex()
	{
		return anmv ?? (anmv = CssPatterns.rtb(TokenType.Number, CssPatterns.Position.ExactlyStarts));
	}

	public NumericValueParser()
		: this(false)
	{
	}

	/// <summary>
	/// When allowUnitless is true, numbers whose unit the switch does not map come back with
	/// CssUnitType.Number instead of failing or becoming pixels.
	/// </summary>
	public NumericValueParser(bool allowUnitless)
	{
		anmw = allowUnitless;
	}

	public override bool TryParse(ComponentValue value, out CssNumber result)
	{
		Match match = GetNumberRegex().Match(value.xvk());
		result = null;
		if (!match.Success)
		{
			return false;
		}
		float number = float.Parse(match.Value, CssNumber.jes);
		TokenType tokenType = value.xvm();
		switch (tokenType)
		{
		case TokenType.ValueEms:
			result = new CssNumber(number, CssUnitType.Ems);
			break;
		case TokenType.ValueExs:
			result = new CssNumber(number, CssUnitType.Exs);
			break;
		case TokenType.ValuePx:
			result = new CssNumber(number, CssUnitType.Px);
			break;
		case TokenType.ValueCm:
			result = new CssNumber(number, CssUnitType.Cm);
			break;
		case TokenType.ValueMm:
			result = new CssNumber(number, CssUnitType.Mm);
			break;
		case TokenType.ValueIn:
			result = new CssNumber(number, CssUnitType.In);
			break;
		case TokenType.ValuePt:
			result = new CssNumber(number, CssUnitType.Pt);
			break;
		case TokenType.ValuePc:
			result = new CssNumber(number, CssUnitType.Pc);
			break;
		// Angles and generic dimensions leave result null, so they fail unless allowUnitless turns
		// them into unitless numbers.
		case TokenType.ValueDeg:
		case TokenType.ValueRad:
		case TokenType.ValueGrad:
		case TokenType.ValueDimension:
			break;
		case TokenType.ValueMs:
			result = new CssNumber(number, CssUnitType.Ms);
			break;
		case TokenType.ValueS:
			result = new CssNumber(number, CssUnitType.S);
			break;
		case TokenType.ValueHz:
			result = new CssNumber(number, CssUnitType.Hz);
			break;
		case TokenType.ValueKhz:
			result = new CssNumber(number, CssUnitType.Khz);
			break;
		case TokenType.ValuePercent:
			result = new CssNumber(number, CssUnitType.Percent);
			break;
		case TokenType.ValueDpi:
			result = new CssNumber(number, CssUnitType.Dpi);
			break;
		case TokenType.ValueDpcm:
			result = new CssNumber(number, CssUnitType.Dpcm);
			break;
		case TokenType.ValueDppx:
			result = new CssNumber(number, CssUnitType.Dppx);
			break;
		}
		// With allowUnitless a bare "12" returns here as unitless 12, so it never reaches the
		// pixel rule below.
		if (anmw && result == null)
		{
			result = new CssNumber(number, CssUnitType.Number);
			return true;
		}
		// Without that flag a bare number becomes pixels: "12" gives 12 Px, while "0" gives
		// unitless 0; the same rule also applies to a mapped result whose jev() is 0.
		if (TokenType.Number == value.xvm() || (result != null && result.jev() == 0f))
		{
			if (number != 0f)
			{
				result = new CssNumber(number, CssUnitType.Px);
			}
			else
			{
				result = new CssNumber(0f, CssUnitType.Number);
			}
		}
		return result != null;
	}

	public override CssNumber Parse(ComponentValue value)
	{
		CssNumber result;
		if (TryParse(value, out result))
		{
			return result;
		}
		throw new InvalidValueException(value);
	}
}
