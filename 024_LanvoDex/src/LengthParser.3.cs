/*
 * Turns a CSS term into a CssValue. It matches a leading number with a cached regex, then maps the
 * term's token type to a unit. Angle and generic dimension tokens map to no unit. With
 * allowUnitless they become plain numbers; otherwise they fail. Bare numbers, and unit values
 * whose ixk() is 0, are rewritten to pixels, or to a unitless zero. Parse throws CssParseException
 * when its try-style call reports failure.
 */
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LengthParser : IValueParser<CssValue>
{
	/// <summary>
	/// Static, so one compiled pattern is shared by every instance; NumberPattern builds it on
	/// first use.
	/// </summary>
	private static Regex numberPattern;

	private readonly bool allowUnitless;

	public override bool TryParse(CssTerm term, out CssValue value)
	{
	    float result;
	    Match match = NumberPattern.Match(term.wji());
	    value = null;
	    if (!match.Success)
	    {
	        return false;
	    }
	    // Only the matched numeric text is parsed, so a unit suffix on the term does not reach
	    // float.Parse.
	    result = float.Parse(match.Value, CssValue.ixh);
	    switch (term.wjk())
	    {
	        case TokenType.ValueEms:
	            value = new CssValue(result, CssUnitType.Ems);
	            break;
	        case TokenType.ValueExs:
	            value = new CssValue(result, CssUnitType.Exs);
	            break;
	        case TokenType.ValuePx:
	            value = new CssValue(result, CssUnitType.Px);
	            break;
	        case TokenType.ValueCm:
	            value = new CssValue(result, CssUnitType.Cm);
	            break;
	        case TokenType.ValueMm:
	            value = new CssValue(result, CssUnitType.Mm);
	            break;
	        case TokenType.ValueIn:
	            value = new CssValue(result, CssUnitType.In);
	            break;
	        case TokenType.ValuePt:
	            value = new CssValue(result, CssUnitType.Pt);
	            break;
	        case TokenType.ValuePc:
	            value = new CssValue(result, CssUnitType.Pc);
	            break;
	        // These leave value null on purpose, so such terms succeed only through the unitless
	        // branch below.
	        case TokenType.ValueDeg:
	        case TokenType.ValueRad:
	        case TokenType.ValueGrad:
	        case TokenType.ValueDimension:
	            break;
	        case TokenType.ValuePercent:
	            value = new CssValue(result, CssUnitType.Percent);
	            break;
	        case TokenType.ValueMs:
	            value = new CssValue(result, CssUnitType.Ms);
	            break;
	        case TokenType.ValueS:
	            value = new CssValue(result, CssUnitType.S);
	            break;
	        case TokenType.ValueHz:
	            value = new CssValue(result, CssUnitType.Hz);
	            break;
	        case TokenType.ValueKhz:
	            value = new CssValue(result, CssUnitType.Khz);
	            break;
	        case TokenType.ValueDpi:
	            value = new CssValue(result, CssUnitType.Dpi);
	            break;
	        case TokenType.ValueDpcm:
	            value = new CssValue(result, CssUnitType.Dpcm);
	            break;
	        case TokenType.ValueDppx:
	            value = new CssValue(result, CssUnitType.Dppx);
	            break;
	        default:
	            break;
	    }
	    // For example, "45deg" with allowUnitless gives Number 45 and returns at once, skipping
	    // the pixel rewrite below.
	    if (allowUnitless && value == null)
	    {
	        value = new CssValue(result, CssUnitType.Number);
	        return true;
	    }
	    // Example without allowUnitless: a Number term "12" falls to default, keeps value null and
	    // becomes 12 Px here, while "0" becomes unitless 0.
	    if (TokenType.Number == term.wjk() || (value != null && value.ixk() == 0f))
	    {
	        value = (result != 0f) ? new CssValue(result, CssUnitType.Px) : new CssValue(0f, CssUnitType.Number);
	    }
	    return value != null;
	}

	public override CssValue Parse(CssTerm term)
	{
		if (!__n5feceb66ffc86f38d952786c(term, out var value))
		{
			throw new CssParseException(term);
		}
		return value;
	}

	private static Regex NumberPattern
	{
		get
		{
			return numberPattern ?? (numberPattern = RegexBuilder.qvi(TokenType.Number, RegexBuilder.Position.ExactlyStarts));
		}
	}

	/// <summary>
	/// The default constructor turns unitless mode off, so bare numbers go through the pixel
	/// rewrite.
	/// </summary>
	public LengthParser()
		: this(allowUnitless: false)
	{
	}

	public LengthParser(bool allowUnitless)
	{
		this.allowUnitless = allowUnitless;
	}
}
