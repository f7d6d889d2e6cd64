/*
 * Turns one component value into a CssValue by reading the number from its text and taking the
 * unit from its token type. TryParse reports failure by returning false with a null result. Parse
 * calls TryParse and throws ParseException2 instead. The constructor flag decides what happens to
 * tokens that get no unit from the switch.
 */
using System;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class LengthParser : ValueParserBase<CssValue>
{
	#region Fields and Properties

	private bool allowNegativeNumbers;
	private static Regex regularExpression;

	/// <summary>
	/// The pattern is built on first use and then shared by every instance.
	/// </summary>
	private static Regex NumberRegex
	{
		get { return LengthParser.regularExpression ?? (LengthParser.regularExpression = TokenPatterns.GetPattern(TokenType.Number, TokenPatterns.Position.ExactlyStarts)); }
	}

	#endregion

	#region ctor

	public LengthParser()
		: this(false)
	{ }

	public LengthParser(bool allowNegativeNumbers)
	{
		this.allowNegativeNumbers = allowNegativeNumbers;
	}

	#endregion

	#region Methods

	public override Boolean TryParse(ComponentValue value, out CssValue result)
	{
		// Only the matched number is parsed, so a unit suffix in the text never reaches
		// float.Parse. Text with no leading number fails at once.
		var match = LengthParser.NumberRegex.Match(value.GetText());
		result = null;
		if (!match.Success)
			return false;
		// CssValue.Culture fixes the decimal separator, so the parse does not depend on the
		// thread's culture.
		float number = float.Parse(match.Value, CssValue.Culture);
		TokenType tokenType = value.GetTokenType();
		switch (tokenType)
		{
			case TokenType.ValueEms:
				result = new CssValue(number, CssUnitType.Ems);
				break;
			case TokenType.ValueExs:
				result = new CssValue(number, CssUnitType.Exs);
				break;
			case TokenType.ValuePx:
				result = new CssValue(number, CssUnitType.Px);
				break;
			case TokenType.ValueCm:
				result = new CssValue(number, CssUnitType.Cm);
				break;
			case TokenType.ValueMm:
				result = new CssValue(number, CssUnitType.Mm);
				break;
			case TokenType.ValueIn:
				result = new CssValue(number, CssUnitType.In);
				break;
			case TokenType.ValuePt:
				result = new CssValue(number, CssUnitType.Pt);
				break;
			case TokenType.ValuePc:
				result = new CssValue(number, CssUnitType.Pc);
				break;
			// Angle units and generic dimensions leave result null. They fail unless the flag
			// turns them into plain numbers below.
			case TokenType.ValueDeg:
			case TokenType.ValueRad:
			case TokenType.ValueGrad:
			case TokenType.ValueDimension:
				break;
			case TokenType.ValueMs:
				result = new CssValue(number, CssUnitType.Ms);
				break;
			case TokenType.ValueS:
				result = new CssValue(number, CssUnitType.S);
				break;
			case TokenType.ValueHz:
				result = new CssValue(number, CssUnitType.Hz);
				break;
			case TokenType.ValueKhz:
				result = new CssValue(number, CssUnitType.Khz);
				break;
			case TokenType.ValueDpi:
				result = new CssValue(number, CssUnitType.Dpi);
				break;
			case TokenType.ValueDpcm:
				result = new CssValue(number, CssUnitType.Dpcm);
				break;
			case TokenType.ValueDppx:
				result = new CssValue(number, CssUnitType.Dppx);
				break;
			case TokenType.ValuePercent:
				result = new CssValue(number, CssUnitType.Percent);
				break;
		}
		// With the flag set, any token left without a unit, including a bare number, returns here
		// as a unitless value and skips the px step below. For example, "-3" gives -3 Number.
		if (allowNegativeNumbers && result == null)
		{
			result = new CssValue(number, CssUnitType.Number);
			return true;
		}
		// Without the flag, bare numbers and zero values are normalised here. "5" becomes 5 px,
		// and "0em" or "0" becomes unitless 0.
		if (TokenType.Number == value.GetTokenType() || (result != null && result.GetNumber() == 0f))
		{
			if (number != 0f)
				result = new CssValue(number, CssUnitType.Px);
			else
				result = new CssValue(0f, CssUnitType.Number);
		}
		return result != null;
	}

	public override CssValue Parse(ComponentValue value)
	{
		CssValue result;
		if (!this.TryParse(value, out result))
			throw new ParseException2(value);
		return result;
	}

	#endregion
}
