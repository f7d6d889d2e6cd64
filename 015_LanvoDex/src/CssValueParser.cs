using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Creates a CssLength object from a Css token. 
/// </summary>
internal class CssValueParser : ValueParser<CssLength>
{
    /// <summary>
    /// Cached number pattern shared by every instance; built on first use by LengthRegex.
    /// </summary>
    private static Regex lengthRegex;

    /// <summary>
    /// When true, a token with no recognised length unit still parses, as a plain number.
    /// </summary>
    private readonly bool allowNegativeLength;

    /// <summary>
    /// Initializes a new instance of the <see cref="CssValueParser"/> class.
    /// </summary>
    public CssValueParser() : this(false)
    {
    }

    /// <summary>
    /// Initializes a new instance of the CssValueParser class
    /// </summary>
    /// <param name="allowNegativeLength">Are negative value allowed</param>
    public CssValueParser(bool allowNegativeLength)
    {
        this.allowNegativeLength = allowNegativeLength;
    }

    /// <summary>
    /// Gets a regular expression that matches a Css number
    /// </summary>
    private static Regex LengthRegex
    {
        get
        {
            // Lazy fill without a lock: two threads may both build the pattern, and the last write
            // wins; either result is usable.
            return lengthRegex ?? (lengthRegex = CssTokenRegistry.GetRegex(TokenType.Number, CssTokenRegistry.Position.ExactlyStarts));
        }
    }

    /// <summary>
    /// Converts the token into a value
    /// </summary>
    /// <param name="term">The term</param>
    /// <param name="value">The value</param>
    /// <returns>True if the conversion could be done, false otherwise</returns>
    public override bool TryParse(Token term, out CssLength value)
    {
        value = null;
        // Only the leading numeric part of the raw text is matched; the unit suffix is read from
        // the token kind, not from the text.
        Match m = LengthRegex.Match(term.RawValue);
        if (!m.Success)
        {
            return false;
        }

        // CssLength.Culture fixes the decimal separator, so "1.5px" reads as 1.5 whatever the
        // machine locale.
        var length = float.Parse(m.Value, CssLength.Culture);
        var tokenType = term.Kind;

        switch (tokenType)
        {
            case TokenType.ValueEms:
                value = new CssLength(length, CssUnitType.Ems);
                break;
            case TokenType.ValueExs:
                value = new CssLength(length, CssUnitType.Exs);
                break;
            case TokenType.ValuePx:
                value = new CssLength(length, CssUnitType.Px);
                break;
            case TokenType.ValueCm:
                value = new CssLength(length, CssUnitType.Cm);
                break;
            case TokenType.ValueMm:
                value = new CssLength(length, CssUnitType.Mm);
                break;
            case TokenType.ValueIn:
                value = new CssLength(length, CssUnitType.In);
                break;
            case TokenType.ValuePt:
                value = new CssLength(length, CssUnitType.Pt);
                break;
            case TokenType.ValuePc:
                value = new CssLength(length, CssUnitType.Pc);
                break;
            // Angles and unknown dimensions leave value null, so they fail unless negative lengths
            // are allowed.
            case TokenType.ValueDeg:
            case TokenType.ValueRad:
            case TokenType.ValueGrad:
            case TokenType.ValueDimension:
                break;
            case TokenType.ValueMs:
                value = new CssLength(length, CssUnitType.Ms);
                break;
            case TokenType.ValueS:
                value = new CssLength(length, CssUnitType.S);
                break;
            case TokenType.ValueHz:
                value = new CssLength(length, CssUnitType.Hz);
                break;
            case TokenType.ValueKhz:
                value = new CssLength(length, CssUnitType.Khz);
                break;
            case TokenType.ValuePercent:
                value = new CssLength(length, CssUnitType.Percent);
                break;
            case TokenType.ValueDpi:
                value = new CssLength(length, CssUnitType.Dpi);
                break;
            case TokenType.ValueDpcm:
                value = new CssLength(length, CssUnitType.Dpcm);
                break;
            case TokenType.ValueDppx:
                value = new CssLength(length, CssUnitType.Dppx);
                break;
        }

        // With the flag set, any unit not mapped above, including a bare number, becomes a
        // unitless number and succeeds without the zero and Px rules below.
        if (this.allowNegativeLength && value == null)
        {
            value = new CssLength(length, CssUnitType.Number);
            return true;
        }

        // A bare number is taken as pixels, e.g. "12" gives 12 Px. Any zero, with or without a
        // unit, collapses to a unitless 0, so "0cm" and "0" compare equal.
        if (tokenType == TokenType.Number || (value != null && value.Value == 0f))
        {
            value = length != 0f
                ? new CssLength(length, CssUnitType.Px)
                : new CssLength(0f, CssUnitType.Number);
        }

        // False here means the token kind carried a unit this parser does not map.
        return value != null;
    }

    /// <summary>
    /// Gets a CssLength
    /// </summary>
    /// <param name="term">The token that will be used to construct the value</param>
    /// <returns>A constructed CssLength</returns>
    public override CssLength Parse(Token term)
    {
        CssLength value;

        // Parse is the throwing form of TryParse; the failing token goes into the exception.
        if (!this.TryParse(term, out value))
        {
            throw new UnexpectedTokenException(term);
        }

        return value;
    }

    /// <summary>
    /// The name the CSS value classes call Parse by.
    /// </summary>
    public CssLength ParseLength(Token term)
    {
        return this.Parse(term);
    }
}
