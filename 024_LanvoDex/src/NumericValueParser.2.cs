/*
 * Reads the number at the start of a CSS value's text and pairs it with a unit chosen from the
 * value's token type, giving an Angle. TryParse does all the work, and Parse wraps it to throw on
 * failure. The isRequired flag set by the constructor decides what a number with no recognised
 * unit becomes. In required mode it stays a plain Number. Otherwise, a bare number token becomes
 * px and any other token fails.
 */
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents a parser for CSS numbers.
/// </summary>
partial class NumericValueParser : ValueParserBase<Angle>
{
    public NumericValueParser()
        : this(false)
    {
    }

    /// <summary>
    /// When required is true, TryParse accepts tokens that have no unit in the switch, such as a
    /// bare number, and keeps them unitless.
    /// </summary>
    public NumericValueParser(bool required)
    {
        this.isRequired = required;
    }

    static Regex Pattern
    {
        get
        {
            // The pattern is built from TokenType.Number with the ExactlyStarts position on first
            // access, then cached in numberPattern and reused on every later call.
            return numberPattern ?? (numberPattern = RegexBuilder.Pattern(TokenType.Number, RegexBuilder.Position.ExactlyStarts));
        }
    }

    public override bool TryParse(CssValue3 value, out Angle result)
    {
        // The match gives only the numeric text. The unit comes from the token type, so a text
        // like "12px" parses as 12 with the unit Px.
        var m = Pattern.Match(value.GetText());
        result = null;

        if (m.Success)
        {
            var number = float.Parse(m.Value, Angle.NumberFormat);
            var type = value.GetTokenType();

            // Token types not listed here leave result null, and the rules below decide what
            // happens next.
            switch (type)
            {
                case TokenType.ValueEms:
                    result = new Angle(number, CssUnitType.Ems);
                    break;
                case TokenType.ValueExs:
                    result = new Angle(number, CssUnitType.Exs);
                    break;
                case TokenType.ValuePx:
                    result = new Angle(number, CssUnitType.Px);
                    break;
                case TokenType.ValueCm:
                    result = new Angle(number, CssUnitType.Cm);
                    break;
                case TokenType.ValueMm:
                    result = new Angle(number, CssUnitType.Mm);
                    break;
                case TokenType.ValueIn:
                    result = new Angle(number, CssUnitType.In);
                    break;
                case TokenType.ValuePt:
                    result = new Angle(number, CssUnitType.Pt);
                    break;
                case TokenType.ValuePc:
                    result = new Angle(number, CssUnitType.Pc);
                    break;
                case TokenType.ValueMs:
                    result = new Angle(number, CssUnitType.Ms);
                    break;
                case TokenType.ValueS:
                    result = new Angle(number, CssUnitType.S);
                    break;
                case TokenType.ValueHz:
                    result = new Angle(number, CssUnitType.Hz);
                    break;
                case TokenType.ValueKhz:
                    result = new Angle(number, CssUnitType.Khz);
                    break;
                case TokenType.ValuePercent:
                    result = new Angle(number, CssUnitType.Percent);
                    break;
                case TokenType.ValueDpi:
                    result = new Angle(number, CssUnitType.Dpi);
                    break;
                case TokenType.ValueDppx:
                    result = new Angle(number, CssUnitType.Dppx);
                    break;
                case TokenType.ValueDpcm:
                    result = new Angle(number, CssUnitType.Dpcm);
                    break;
            }

            // Required mode turns an unmatched unit into a unitless value at once. For example, a
            // Number token "12" returns Angle(12, Number) and skips the px conversion below.
            if (isRequired && result == null)
            {
                result = new Angle(number, CssUnitType.Number);
                return true;
            }

            // A bare number token, or any zero with a unit, is normalised here. The number 12 with
            // no unit becomes Angle(12, Px). The value "0em" first maps to Ems, then becomes
            // Angle(0, Number), because zero carries no unit.
            if (value.GetTokenType() == TokenType.Number || (result != null && result.GetValue() == 0f))
            {
                result = number != 0f ? new Angle(number, CssUnitType.Px) : new Angle(0f, CssUnitType.Number);
            }

            if (result != null)
            {
                return true;
            }
        }

        result = null;
        return false;
    }

    public override Angle Parse(CssValue3 value)
    {
        // Parse gives the same result as TryParse but throws CssParseException carrying the value
        // whenever TryParse returns false.
        if (TryParse(value, out var m))
        {
            return m;
        }
        else
        {
            throw new CssParseException(value);
        }
    }
}
