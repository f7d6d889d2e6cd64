/*
 * Reads a leading number from a CSS node's text and pairs it with a unit chosen from the node's
 * token type to build an Angle. TryParse gives false and a null result when no unit applies, while
 * Parse throws CssParseException when __n5feceb66ffc86f38d952786c fails.
 */
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class CssParser : ValueParser<Angle>
{
	public CssParser()
		: this(false)
	{
	}

	public CssParser(bool allowUnitless)
	{
		// When true, TryParse gives any number that has no matched unit the Number unit and
		// succeeds.
		akhk = allowUnitless;
	}

	private static Regex NumberRegex()
	{
		// Built once and cached in the static akhj; it must match a number at the very start of
		// the text.
		return akhj ?? (akhj = RegexBuilder.qti(TokenType.Number, RegexBuilder.Position.ExactlyStarts));
	}

	public override bool TryParse(CssNode node, out Angle result)
	{
		Match match = NumberRegex().Match(node.wgy());
		result = null;
		if (!match.Success)
		{
			return false;
		}
		float num = float.Parse(match.Value, Angle.ivs);
		TokenType tokenType = node.wha();
		switch (tokenType)
		{
		case TokenType.ValueHz:
			result = new Angle(num, CssUnitType.Hz);
			break;
		case TokenType.ValueKhz:
			result = new Angle(num, CssUnitType.Khz);
			break;
		case TokenType.ValuePercent:
			result = new Angle(num, CssUnitType.Percent);
			break;
		case TokenType.ValueEms:
			result = new Angle(num, CssUnitType.Ems);
			break;
		case TokenType.ValueExs:
			result = new Angle(num, CssUnitType.Exs);
			break;
		case TokenType.ValuePx:
			result = new Angle(num, CssUnitType.Px);
			break;
		case TokenType.ValueCm:
			result = new Angle(num, CssUnitType.Cm);
			break;
		case TokenType.ValueMm:
			result = new Angle(num, CssUnitType.Mm);
			break;
		case TokenType.ValueIn:
			result = new Angle(num, CssUnitType.In);
			break;
		case TokenType.ValuePt:
			result = new Angle(num, CssUnitType.Pt);
			break;
		case TokenType.ValuePc:
			result = new Angle(num, CssUnitType.Pc);
			break;
		case TokenType.ValueDeg:
		case TokenType.ValueRad:
		case TokenType.ValueGrad:
		case TokenType.ValueDimension:
			// These leave result null, as do token types not listed, so they fail unless akhk is
			// set.
			break;
		case TokenType.ValueMs:
			result = new Angle(num, CssUnitType.Ms);
			break;
		case TokenType.ValueS:
			result = new Angle(num, CssUnitType.S);
			break;
		case TokenType.ValueDpi:
			result = new Angle(num, CssUnitType.Dpi);
			break;
		case TokenType.ValueDpcm:
			result = new Angle(num, CssUnitType.Dpcm);
			break;
		case TokenType.ValueDppx:
			result = new Angle(num, CssUnitType.Dppx);
			break;
		}
		if (akhk && result == null)
		{
			result = new Angle(num, CssUnitType.Number);
			return true;
		}
		// Only reached with akhk false or a unit already chosen: a bare Number token, or a result
		// whose ivv() is 0, becomes 0 Number if the number is zero and Px otherwise, so "12" gives
		// 12 Px.
		if (node.wha() == TokenType.Number || (result != null && result.ivv() == 0f))
		{
			if (num == 0f)
			{
				result = new Angle(0f, CssUnitType.Number);
			}
			else
			{
				result = new Angle(num, CssUnitType.Px);
			}
		}
		return result != null;
	}

	public override Angle Parse(CssNode node)
	{
		if (!__n5feceb66ffc86f38d952786c(node, out var result))
		{
			throw new CssParseException(node);
		}
		return result;
	}
}
