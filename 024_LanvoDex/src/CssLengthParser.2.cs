/*
 * Turns a number token and the token after it into a CssLength. TryParseLength matches the current
 * token against a cached number pattern anchored at its start, parses the match with
 * CssLength.Culture and picks the unit from the look-ahead token type. ParseLength wraps it and
 * throws CssParseException when it fails. The constructor flag decides whether a number with no
 * recognized unit is rejected or read as a unitless number.
 */
using System;
using System.Text.RegularExpressions;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CssLengthParser : CssParserBase<CssLength>
{
	/// <summary>
	/// Cache for IntegerWithUnits, built on first access and then shared by all instances.
	/// </summary>
	private static Regex intWithUnits;

	/// <summary>
	/// When true, a number with no recognized unit is still accepted, as CssUnitType.Number.
	/// </summary>
	private bool _popup_error_page;

	private static Regex IntegerWithUnits
	{
		get
		{
			return intWithUnits ?? (intWithUnits = CssPatterns.Generate(TokenType.Number,
																		CssPatterns.Position.ExactlyStarts));
		}
	}

	public CssLengthParser() : this(false)
	{
	}

	public CssLengthParser(bool popupErrorPage)
	{
		_popup_error_page = popupErrorPage;
	}

	public override Boolean TryParseLength(CssTerm reader, out CssLength property)
	{
		Match match = IntegerWithUnits.Match(reader.CurrentToken);
		property = null;

		float value;
		TokenType type;

		if (match.Success)
		{
			value = float.Parse(match.Value, CssLength.Culture);
			type = reader.LookAheadNextTokenType;

			switch (type)
			{
				case TokenType.ValueDpi:
					property = new CssLength(value, CssUnitType.Dpi);
					break;
				case TokenType.ValueDpcm:
					property = new CssLength(value, CssUnitType.Dpcm);
					break;
				case TokenType.ValueDppx:
					property = new CssLength(value, CssUnitType.Dppx);
					break;
				case TokenType.ValueEms:
					property = new CssLength(value, CssUnitType.Ems);
					break;
				case TokenType.ValueExs:
					property = new CssLength(value, CssUnitType.Exs);
					break;
				case TokenType.ValuePx:
					property = new CssLength(value, CssUnitType.Px);
					break;
				case TokenType.ValueCm:
					property = new CssLength(value, CssUnitType.Cm);
					break;
				case TokenType.ValueMm:
					property = new CssLength(value, CssUnitType.Mm);
					break;
				case TokenType.ValueIn:
					property = new CssLength(value, CssUnitType.In);
					break;
				case TokenType.ValuePt:
					property = new CssLength(value, CssUnitType.Pt);
					break;
				case TokenType.ValuePc:
					property = new CssLength(value, CssUnitType.Pc);
					break;
				case TokenType.ValueMs:
					property = new CssLength(value, CssUnitType.Ms);
					break;
				case TokenType.ValueS:
					property = new CssLength(value, CssUnitType.S);
					break;
				case TokenType.ValueHz:
					property = new CssLength(value, CssUnitType.Hz);
					break;
				case TokenType.ValueKhz:
					property = new CssLength(value, CssUnitType.Khz);
					break;
				case TokenType.ValuePercent:
					property = new CssLength(value,
											CssUnitType.Percent);
					break;
				default:
					break;
			}

			// This runs before the zero and Number checks below, so with the flag set a number
			// followed by another number token comes back as a plain number, not as pixels.
			if (_popup_error_page && property == null)
			{
				property = new CssLength(value, CssUnitType.Number);
				return true;
			}

			// A bare number followed by a number token, or a recognized unit with a zero value, is
			// rewritten: a nonzero value becomes pixels and zero becomes a unitless 0, so "0em"
			// ends as plain 0 and a 5 followed by a number token ends as 5px.
			if (TokenType.Number == reader.LookAheadNextTokenType
				|| (property != null && property.Value == 0f))
			{
				if (value != 0f)
				{
					property = new CssLength(value, CssUnitType.Px);
				}
				else
				{
					property = new CssLength(0f, CssUnitType.Number);
				}
			}

			if (property != null)
			{
				return true;
			}
		}

		// Reached when the token does not start with a number, or when no unit was recognized and
		// the flag is off.
		return false;
	}

	/// <summary>
	/// Same rules as TryParseLength, but a failure throws instead of returning false.
	/// </summary>
	public override CssLength ParseLength(CssTerm reader)
	{
		CssLength property;
		if (TryParseLength(reader, out property))
		{
			return property;
		}
		throw new CssParseException(reader);
	}
}
