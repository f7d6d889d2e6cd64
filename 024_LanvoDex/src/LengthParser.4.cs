using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Text.RegularExpressions;

/// <summary>
/// Transforms a single term into a length value with its unit.
/// </summary>
internal class LengthParser : ValueParser<FontSizeMeasure>
{
	#region Fields

	/// <summary>
	/// Built once on first use through Pattern and shared by every parser instance; the lazy
	/// assignment is not guarded, so two threads may each build one, which only costs a duplicate.
	/// </summary>
	private static Regex pattern;

	/// <summary>
	/// If set, a number with an unknown unit is taken as a plain number.
	/// </summary>
	private bool numberFallback;

	#endregion


	#region ctor

	/// <summary>
	/// Without the fallback, a number with an unrecognised unit fails to parse.
	/// </summary>
	public LengthParser()
		: this(false)
	{
	}

	public LengthParser(bool numberFallback)
	{
		this.numberFallback = numberFallback;
	}

	#endregion


	#region Properties

	/// <summary>
	/// Gets the regular expression matching the leading number of a term.
	/// </summary>
	private static Regex Pattern
	{
		// Matches only a number at the very start of Data; whatever follows is judged by the
		// term's token type, not by this match.
		get { return pattern ?? (pattern = PatternFactory.CreateRegex(TokenType.Number, PatternFactory.Position.ExactlyStarts)); }
	}

	#endregion


	#region Methods

	/// <summary>
	/// Tries to read a length from the given term.
	/// </summary>
	/// <param name="term">The term to read.</param>
	/// <param name="result">The length that was read, or null.</param>
	/// <returns>True if a length was read, otherwise false.</returns>
	public override bool TryParse(CssTerm term, out FontSizeMeasure result)
	{
		var match = Pattern.Match(term.Data);
		result = null;

		if (!match.Success)
			return false;

		// Parsed with the shared NumberFormat so the decimal separator does not follow the current
		// culture.
		var value = float.Parse(match.Value, FontSizeMeasure.NumberFormat);
		var type = term.Type;

		// A token type outside this list leaves result null, which is what triggers the fallback
		// or a failed parse below.
		switch (type)
		{
			case TokenType.ValueEms: result = new FontSizeMeasure(value, CssUnitType.Ems); break;
			case TokenType.ValueExs: result = new FontSizeMeasure(value, CssUnitType.Exs); break;
			case TokenType.ValuePx: result = new FontSizeMeasure(value, CssUnitType.Px); break;
			case TokenType.ValueCm: result = new FontSizeMeasure(value, CssUnitType.Cm); break;
			case TokenType.ValueMm: result = new FontSizeMeasure(value, CssUnitType.Mm); break;
			case TokenType.ValueIn: result = new FontSizeMeasure(value, CssUnitType.In); break;
			case TokenType.ValuePt: result = new FontSizeMeasure(value, CssUnitType.Pt); break;
			case TokenType.ValuePc: result = new FontSizeMeasure(value, CssUnitType.Pc); break;
			case TokenType.ValueMs: result = new FontSizeMeasure(value, CssUnitType.Ms); break;
			case TokenType.ValueS: result = new FontSizeMeasure(value, CssUnitType.S); break;
			case TokenType.ValueHz: result = new FontSizeMeasure(value, CssUnitType.Hz); break;
			case TokenType.ValueKhz: result = new FontSizeMeasure(value, CssUnitType.Khz); break;
			case TokenType.ValuePercent: result = new FontSizeMeasure(value, CssUnitType.Percent); break;
			case TokenType.ValueDpi: result = new FontSizeMeasure(value, CssUnitType.Dpi); break;
			case TokenType.ValueDpcm: result = new FontSizeMeasure(value, CssUnitType.Dpcm); break;
			case TokenType.ValueDppx: result = new FontSizeMeasure(value, CssUnitType.Dppx); break;
		}

		// Runs before the zero rule, so with the fallback on a unitless 5 stays Number 5 rather
		// than becoming 5 px.
		if (numberFallback && result == null)
		{
			result = new FontSizeMeasure(value, CssUnitType.Number);
			return true;
		}

		// A unitless number or a zero length: zero stays a plain number, anything else becomes pixels.
		if (type == TokenType.Number || (result != null && result.Value == 0f))
		{
			if (value != 0f)
				result = new FontSizeMeasure(value, CssUnitType.Px);
			else
				result = new FontSizeMeasure(0f, CssUnitType.Number);
		}

		// False only when the unit is unknown and the fallback is off.
		return result != null;
	}

	/// <summary>
	/// Reads a length from the given term.
	/// </summary>
	/// <param name="term">The term to read.</param>
	/// <returns>The length that was read.</returns>
	public override FontSizeMeasure Parse(CssTerm term)
	{
		FontSizeMeasure result;

		if (TryParse(term, out result))
			return result;

		// Used where a term that is not a length must abort the whole declaration.
		throw new CssParseException(term);
	}

	#endregion
}
