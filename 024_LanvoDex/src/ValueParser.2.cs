/*
 * Turns a CSS token into a CssLength by matching a leading number and mapping the token's type to
 * a unit. TryParse reports failure with false and a null value, while Parse throws
 * CssParseException for the same input. The acceptZero flag, fixed per instance, decides whether a
 * number with no mapped unit is kept as a plain number. The number pattern is shared by all
 * instances and built on first use.
 */
using System;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ValueParser : ValueParser2<CssLength>
{
	static Regex numberPattern;

	/// <summary>
	/// Set only in the constructors; when true, a matched number whose type maps to no unit is
	/// returned as CssUnitType.Number.
	/// </summary>
	bool _acceptZero;

	public ValueParser()
		: this(false)
	{ }

	public ValueParser(bool acceptZero)
	{
		_acceptZero = acceptZero;
	}

	static Regex NumberPattern
	{
		get { return numberPattern ?? (numberPattern = Helper.Create(TokenType.Number, Helper.Position.ExactlyStarts)); }
	}

	public override Boolean TryParse(CssToken source, out CssLength value)
	{
		// The number must match at the start of the token's current text; without a match the
		// method returns false with a null value.
		var match = NumberPattern.Match(source.Current);
		value = null;
		if (!match.Success)
			return false;

		// Parsed with CssLength.Culture, so the number format does not follow the current thread's
		// culture.
		var number = Single.Parse(match.Value, CssLength.Culture);
		// Each recognised unit type sets value; any other type leaves it null.
		var type = source.ReadType();
		switch (type)
		{
			#region dpi
			case TokenType.ValueDpi:
				value = new CssLength(number, CssUnitType.Dpi);
				break;
			#endregion

			#region dpcm
			case TokenType.ValueDpcm:
				value = new CssLength(number, CssUnitType.Dpcm);
				break;
			#endregion

			#region dppx
			case TokenType.ValueDppx:
				value = new CssLength(number, CssUnitType.Dppx);
				break;
			#endregion

			#region px
			case TokenType.ValuePx:
				value = new CssLength(number, CssUnitType.Px);
				break;
			#endregion

			#region kHz
			case TokenType.ValueKhz:
				value = new CssLength(number, CssUnitType.Khz);
				break;
			#endregion

			#region ms
			case TokenType.ValueMs:
				value = new CssLength(number, CssUnitType.Ms);
				break;
			#endregion

			#region em
			case TokenType.ValueEms:
				value = new CssLength(number, CssUnitType.Ems);
				break;
			#endregion

			#region ex
			case TokenType.ValueExs:
				value = new CssLength(number, CssUnitType.Exs);
				break;
			#endregion

			#region in
			case TokenType.ValueIn:
				value = new CssLength(number, CssUnitType.In);
				break;
			#endregion

			#region cm
			case TokenType.ValueCm:
				value = new CssLength(number, CssUnitType.Cm);
				break;
			#endregion

			#region mm
			case TokenType.ValueMm:
				value = new CssLength(number, CssUnitType.Mm);
				break;
			#endregion

			#region pc
			case TokenType.ValuePc:
				value = new CssLength(number, CssUnitType.Pc);
				break;
			#endregion

			#region pt
			case TokenType.ValuePt:
				value = new CssLength(number, CssUnitType.Pt);
				break;
			#endregion

			#region s
			case TokenType.ValueS:
				value = new CssLength(number, CssUnitType.S);
				break;
			#endregion

			#region hz
			case TokenType.ValueHz:
				value = new CssLength(number, CssUnitType.Hz);
				break;
			#endregion

			#region %
			case TokenType.ValuePercent:
				value = new CssLength(number, CssUnitType.Percent);
				break;
			#endregion

			// Angle and generic dimension types set no value and fall through to the checks below
			// with null.
			case TokenType.ValueDeg:
			case TokenType.ValueRad:
			case TokenType.ValueGrad:
			case TokenType.ValueDimension:
				break;
		}

		//a number without a unit is taken as it is
		if (_acceptZero && value == null)
		{
			// For example "5" with acceptZero gives CssLength(5, Number), and so does "5deg",
			// since its unit is dropped.
			value = new CssLength(number, CssUnitType.Number);
			return true;
		}

		#region 0
		// Without acceptZero, a bare number becomes pixels unless it is zero, and a mapped unit
		// with value zero becomes a unitless zero: "3" gives 3 Px, "0" and "0em" give 0 Number.
		if (source.ReadType() == TokenType.Number || (value != null && value.Value == 0f))
		{
			if (number != 0f)
				value = new CssLength(number, CssUnitType.Px);
			else
				value = new CssLength(0f, CssUnitType.Number);
		}
		#endregion

		// False here means no unit was mapped and the token was not read as a bare number.
		return value != null;
	}

	public override CssLength Parse(CssToken source)
	{
		CssLength result;

		// Parse goes through TryParse, so the same acceptZero and zero rules apply.
		if (TryParse(source, out result))
			return result;

		throw new CssParseException(source);
	}
}
