/*
 * Converts a CSS term into a PaddingValue. A regex pulls the numeric text from the term, which is
 * parsed with PaddingValue.NumberFormat. The term's token type then picks the unit. Angle and
 * generic dimension tokens, and unknown types, yield no value unless unitless numbers are allowed.
 * Plain numbers and zero values are then normalized. Parse wraps TryParse and throws on failure.
 */
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class NumberConverter :
	CssValueParser<PaddingValue>
	{
	public 
	NumberConverter():
		this(false)
		{}

	/// <summary>
	/// When allowUnitless is true, a term whose token type maps to no unit is still accepted as a
	/// plain number.
	/// </summary>
	public 
	NumberConverter(bool allowUnitless):
		base()
	{
		this.allowUnitless = allowUnitless;
	}

	private static Regex GetNumberRegex()
	{
		// The regex is built by RegexFactory on first use and kept in numberRegex for later calls.
		return numberRegex ?? (numberRegex = RegexFactory.Create(TokenType.Number, RegexFactory.Position.ExactlyStarts));
	}

	public override 
	bool
	TryParse(CssTerm term, out PaddingValue result)
	{
		Match m;
		float f;
		TokenType s;
		
		m = GetNumberRegex().Match(term.GetText());
		// Starts as null, so every early exit reports failure with no value.
		result = null;

		if (!m.Success)
		{
			return false;
		}

		// Only the matched text is parsed, not the whole term text.
		f = float.Parse(m.Value, PaddingValue.NumberFormat);
		s = term.GetTokenType();

		switch (s)
		{
			case TokenType.ValueEms:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Ems);
				break;
			}

			case TokenType.ValueExs:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Exs);
				break;
			}

			case TokenType.ValuePx:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Px);
				break;
			}

			case TokenType.ValueCm:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Cm);
				break;
			}

			case TokenType.ValueMm:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Mm);
				break;
			}

			case TokenType.ValueIn:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.In);
				break;
			}

			case TokenType.ValuePt:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Pt);
				break;
			}

			case TokenType.ValuePc:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Pc);
				break;
			}

			// Angles set no result, so they fail unless allowUnitless turns them into bare
			// numbers.
			case TokenType.ValueDeg:
			case TokenType.ValueRad:
			case TokenType.ValueGrad:
			{
				break;
			}

			case TokenType.ValueMs:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Ms);
				break;
			}

			case TokenType.ValueS:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.S);
				break;
			}

			case TokenType.ValueHz:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Hz);
				break;
			}

			case TokenType.ValueKhz:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Khz);
				break;
			}

			// A generic dimension also leaves result null, with the same outcome as angles.
			case TokenType.ValueDimension:
			{
				break;
			}

			case TokenType.ValuePercent:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
				break;
			}

			case TokenType.ValueDpi:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Dpi);
				break;
			}

			case TokenType.ValueDpcm:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Dpcm);
				break;
			}

			case TokenType.ValueDppx:
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Dppx);
				break;
			}

			default:
			{
				break;
			}
		}

		// This returns before the normalization below. With allowUnitless, a bare 3 therefore
		// stays a unitless 3 instead of becoming 3px.
		if (allowUnitless && result == null)
		{
			result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
			return true;
		}

		// A plain number token gains px when nonzero. Any zero, including 0em, collapses to a
		// unitless zero. For example, 5 gives 5px and 0em gives 0.
		if (TokenType.Number == term.GetTokenType() || (result != null && result.GetValue() == 0f))
		{
			if (f != 0f)
			{
				result = new PaddingValue(f, LanvoDex.General.Paper.Css.Model.CssUnitType.Px);
			}
			else
			{
				result = new PaddingValue(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
			}
		}

		// False when no unit was assigned and no unitless fallback applied.
		return result != null;
	}

	public override 
	PaddingValue
	Parse(CssTerm term)
	{
		PaddingValue value;
		
		// Turns a failed conversion into an UnexpectedTokenException naming the term.
		if (!TryParse(term, out value))
		{
			throw new UnexpectedTokenException(term);
		}
		
		return value;
	}
}
